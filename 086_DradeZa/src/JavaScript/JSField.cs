/*
 * Exposes one form field to scripts as a dynamic host object whose script properties and methods
 * are chosen from the field's runtime type when the object is built. Each property is registered
 * through BuildProperty as a getter/setter pair; getters usually read the first widget found
 * depth-first (ProcessGetWidget) or a lone unnamed kid (ProcessGetField), and most setters check
 * the document's fill-form permission before changing state. Widget changes go through
 * ProcessUpdateWidget and field-level changes through ProcessUpdateField; both open a transaction,
 * wrap each change in Edit and Rebuild, and walk the field's whole kid tree. The static
 * DELAY_FOCUS pair is shared by every instance and lets setFocus be postponed. Reload rebinds the
 * wrapper to a rebuilt form through the stored cross-reference pointer.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Fonts;
using Mirilix.JavaScript;
using static Mirilix.JavaScript.JavaScriptEngine;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Forms;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Microsoft.ClearScript;
using System;
using System.Collections.Generic;
using System.Linq;
using static DradeZa.Actions.ActionJavaScript;
using static DradeZa.Annotations.AnnotationWidget;
using static DradeZa.Forms.AcroFormFieldButtonCheckBox;
using static DradeZa.Forms.AcroFormFieldSignature;
using FontUtils = Mirilix.Fonts.FontUtil;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// The JavaScript Field object
    /// </summary>
    public class JSField : ExtendableDynamicHostObject
    {
        // When this is true, SetFocus will queue up a focus event which
        // will happen in a few places that could cause the delayed control's
        // dialog to close (such as Button presses). If SetFocus is given
        // a field that is not delayed, the focus is processed as normal.
        //
        // When SetFocus plays the delay on an actual script field, it needs
        // to be attributed to the field in the case of a button script that
        // triggers the dialog to display. Otherwise, when this variable is
        // true, it will just queue up the actual field to focus after button
        // press processing. Once the cloned field processes the focus, it will
        // set this value back to false.
        public static bool DELAY_FOCUS = false;

        /// <summary>
        /// When DELAY_FOCUS is true and SetFocus has been called this value will contain the field to
        /// set focus to. Setting focus on a field button may cause it to close a password dialog (or
        /// similar) and we want this focus event to occur after the rest of the PDF has processed leaving
        /// the dialog.
        /// </summary>
        public static AcroFormField DELAY_FOCUS_FIELD = null;

        /// <summary>
        /// Owning document wrapper; every permission check, transaction start, warning, script
        /// array creation and name lookup below goes through it.
        /// </summary>
        private readonly JSDoc m_oJSDoc;
        private readonly PDFXRefPtr m_oXRefPtr; // Not valid through save
        private readonly string m_sName;
        /// <summary>
        /// Not readonly because Reload swaps in the field object from a newly built form; every
        /// getter and setter reads it anew on each call.
        /// </summary>
        private AcroFormField m_oField;
        /// <summary>
        /// Per-face icon wrappers, filled lazily by ButtonGetIcon or by ButtonSetIcon and cleared
        /// by ButtonImportIcon, so repeated reads of a face return the same JSIcon instance.
        /// </summary>
        private JSIcon m_oIconNormal;
        private JSIcon m_oIconDown;
        private JSIcon m_oIconRollover;

        /// <summary>
        /// Resolves the field again by its stored cross-reference pointer in the new form and
        /// reports whether it still exists; the property and method set registered at construction
        /// is not rebuilt, so it stays the one chosen for the original field type.
        /// </summary>
        internal bool Reload(AcroForm pNewAcroForm)
        {
            m_oField = pNewAcroForm.Lookup(m_oXRefPtr);
            return (m_oField != null);
        }

        /// <summary>
        /// Both pField and its Dict must be non-null, since the pointer is read from the dictionary
        /// at once.
        /// </summary>
        public JSField(JSDoc pJSDoc, AcroFormField pField, string pName)
        {
            m_oJSDoc = pJSDoc;
            m_oField = pField;
            m_oXRefPtr = pField.Dict.PDFXRefPtr;
            m_sName = pName;
            m_oIconNormal = null;
            m_oIconDown = null;
            m_oIconRollover = null;
            // BuildProperties and BuildMethods test the type of m_oField, so the field must be
            // assigned before either runs; the script surface is fixed from then on.
            BuildProperties();
            BuildMethods();
        }

        /// <summary>
        /// Two-type form for properties whose getter type differs from the type the setter accepts,
        /// as with richValue, which returns object but only takes a ScriptObject.
        /// </summary>
        private void BuildProperty<T, T2>(Func<T> getValue, Action<T2> setValue, string name)
        {
            AddExtensionProperty(name, () => { return getValue(); },
                (obj) =>
                {
                    // An exact type match calls the setter directly; otherwise a script number of
                    // the other numeric kind is converted, so assigning the int 12 to a double
                    // property passes 12.0, and any other mismatch throws WrongType.
                    if (obj is T2) { setValue((T2)obj); }
                    else if (typeof(T2) == typeof(double) && obj is int) { (setValue as Action<double>).Invoke(Convert.ToDouble((int)obj)); }
                    else if (typeof(T2) == typeof(float) && obj is int) { (setValue as Action<float>).Invoke(Convert.ToSingle((int)obj)); }
                    else if (typeof(T2) == typeof(int) && obj is double) { (setValue as Action<System.Int32>).Invoke(Convert.ToInt32((double)obj)); }
                    else if (typeof(T2) == typeof(int) && obj is float) { (setValue as Action<System.Int32>).Invoke(Convert.ToInt32((float)obj)); }
                    else throw new JSError(JSErrorEnum.WrongType);
                });
        }
        /// <summary>
        /// Same-type form used by nearly every property; the getter result goes back to the script
        /// as is and the setter gets the same conversion rules as above.
        /// </summary>
        private void BuildProperty<T>(Func<T> getValue, Action<T> setValue, string name)
        {
            AddExtensionProperty(name, () => { return getValue(); },
            (obj) =>
            {
                // For an int property, Convert.ToInt32 rounds to nearest with ties to even, so a
                // script value of 2.7 becomes 3 and 2.5 becomes 2 rather than being truncated.
                if (obj is T) { setValue((T)obj); }
                else if (typeof(T) == typeof(double) && obj is int) { (setValue as Action<double>).Invoke(Convert.ToDouble((int)obj)); }
                else if (typeof(T) == typeof(float) && obj is int) { (setValue as Action<float>).Invoke(Convert.ToSingle((int)obj)); }
                else if (typeof(T) == typeof(int) && obj is double) { (setValue as Action<System.Int32>).Invoke(Convert.ToInt32((double)obj)); }
                else if (typeof(T) == typeof(int) && obj is float) { (setValue as Action<System.Int32>).Invoke(Convert.ToInt32((float)obj)); }
                else throw new JSError(JSErrorEnum.WrongType);
            });
        }

        /// <summary>
        /// The type blocks are additive tests, not an else chain, so a field matching several tests
        /// (a choice field that is also a combo box) gets every matching block; the common block is
        /// always added.
        /// </summary>
        private void BuildProperties()
        {
            #region PushButton Specific
            if (m_oField is AcroFormFieldButtonPushbutton)
            {
                BuildProperty(GetButtonAlignX, SetButtonAlignX, "buttonAlignX");
                BuildProperty(GetButtonAlignY, SetButtonAlignY, "buttonAlignY");
                BuildProperty(GetButtonFitBounds, SetButtonFitBounds, "buttonFitBounds");
                BuildProperty(GetButtonPosition, SetButtonPosition, "buttonPosition");
                BuildProperty(GetButtonScaleHow, SetButtonScaleHow, "buttonScaleHow");
                BuildProperty(GetButtonScaleWhen, SetButtonScaleWhen, "buttonScaleWhen");
                BuildProperty(GetHighlight, SetHighlight, "highlight");
            }
            #endregion

            #region Text Field Specific
            if (m_oField is AcroFormFieldText)
            {
                BuildProperty(GetAlignment, SetAlignment, "alignment");
                BuildProperty(GetCharLimit, SetCharLimit, "charLimit");
                BuildProperty(GetComb, SetComb, "comb");
                BuildProperty(GetDefaultStyle, SetDefaultStyle, "defaultStyle");
                BuildProperty(GetDoNotScroll, SetDoNotScroll, "doNotScroll");
                BuildProperty(GetDoNotSpellCheck, SetDoNotSpellCheck, "doNotSpellCheck");
                BuildProperty(GetFileSelect, SetFileSelect, "fileSelect");
                BuildProperty(GetMultiline, SetMultiline, "multiline");
                BuildProperty(GetPassword, SetPassword, "password");
                BuildProperty(GetRichText, SetRichText, "richText");
                // Uses the two-type form: the getter returns a script array as object, while
                // assignment accepts only a ScriptObject and rejects anything else with WrongType.
                BuildProperty<object, ScriptObject>(GetRichValue, SetRichValue, "richValue");
            }
            #endregion

            #region Choice Field Specific
            if (m_oField is AcroFormFieldChoice)
            {
                BuildProperty(GetCommmitOnSelChange, SetCommitOnSelChange, "commitOnSelChange");
                BuildProperty(GetCurrentValueIndices, SetCurrentValueIndices, "currentValueIndices");
                // Read-only: no setter is given, so the property only reports the option count.
                BuildProperty(GetNumItems, null, "numItems");
            }
            if (m_oField is AcroFormFieldChoiceComboBox)
            {
                BuildProperty(GetEditable, SetEditable, "editable");
            }
            if (m_oField is AcroFormFieldChoiceListBox)
            {
                BuildProperty(GetMultipleSelection, SetMultipleSelection, "multipleSelection");
            }
            #endregion

            #region CheckBox Field Specific
            if (m_oField is AcroFormFieldButtonCheckBox)
            {
                BuildProperty(GetExportValues, SetExportValues, "exportValues");
                BuildProperty(GetRadiosInUnison, SetRadiosInUnison, "radiosInUnison");
                BuildProperty(GetStyle, SetStyle, "style");
            }
            #endregion

            #region Field Common
            BuildProperty(GetBorderStyle, SetBorderStyle, "borderStyle");
            BuildProperty(GetCalcOrderIndex, SetCalcOrderIndex, "calcOrderIndex");
            BuildProperty(GetDefaultValue, SetDefaultValue, "defaultValue");
            // The delay property always reads false and any assignment is dropped without effect
            // or error.
            BuildProperty(() => { return false; }, (b) => { return; }, "delay");
            BuildProperty(GetDisplay, SetDisplay, "display");
            BuildProperty(GetDoc, null, "doc");
            BuildProperty(GetFillColor, SetFillColor, "fillColor");
            BuildProperty(GetHidden, SetHidden, "hidden");
            BuildProperty(GetLineWidth, SetLineWidth, "lineWidth");
            BuildProperty(GetName, null, "name");
            BuildProperty(GetPage, null, "page");
            BuildProperty(GetPrint, SetPrint, "print");
            BuildProperty(GetReadonly, SetReadonly, "readonly");
            BuildProperty(GetRect, SetRect, "rect");
            BuildProperty(GetRequired, SetRequired, "required");
            BuildProperty(GetRotation, SetRotation, "rotation");
            BuildProperty(GetStrokeColor, SetStrokeColor, "strokeColor");
            BuildProperty(GetSubmitName, SetSubmitName, "submitName");
            BuildProperty(GetTextColor, SetTextColor, "textColor");
            BuildProperty(GetTextFont, SetTextFont, "textFont");
            BuildProperty(GetTextSize, SetTextSize, "textSize");
            BuildProperty(GetType, null, "type");
            BuildProperty(GetUserName, SetUserName, "userName");
            // Routed through the C# value property with T inferred as object, so every non-null
            // script value matches directly; a null assignment fails the type test and ends in
            // WrongType.
            BuildProperty(() => { return value; },
                (val) => { value = val; }, "value");
            BuildProperty(GetValueAsString, null, "valueAsString");
            #endregion
        }



        /// <summary>
        /// JavaScript property textSize
        /// </summary>
        new public double textSize
        {
            // Reads the raw font size of the first widget found depth-first in the field tree.
            get
            {
                return ProcessGetWidget(m_oField).FontSizeRaw;
            }
            set
            {
                if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
                    throw new JSError(JSErrorEnum.NotPermitted);
                // Script numbers arrive as double and are narrowed to float, the type the widget
                // handler unboxes.
                float f = (float)value;
                ProcessUpdateWidget(m_oField, ProcessSetTextSize, f);
            }
        }
        /// <summary>
        /// Handler for ProcessUpdateWidget; pValue must be a boxed float, as the callers produce,
        /// or the unboxing cast throws.
        /// </summary>
        private void ProcessSetTextSize(AnnotationWidget pWidget, object pValue)
        {
            pWidget.SetFontSizeRaw((float)pValue, true);
        }

        /// <summary>
        /// Depth-first search that returns the first widget found among the kids, in kid order,
        /// before falling back to the field's own widget; returns null when no widget exists
        /// anywhere in the subtree.
        /// </summary>
        private AnnotationWidget ProcessGetWidget(AcroFormField pField)
        {
            if (pField.Kids != null && pField.Kids.Count > 0) // Note that there may be a parent field but no widget so this is different from a terminal field
            {
                for (int i = 0; i < pField.Kids.Count; ++i)
                {
                    AcroFormField oKid = pField.Kids[i];
                    AnnotationWidget oWidget = ProcessGetWidget(oKid);
                    if (oWidget != null)
                        return oWidget;
                }
            }

            // Reached when there are no kids or no kid subtree has a widget; may still be null.
            return pField.Widget;
        }

        private delegate void UpdateWidgetHanlder(AnnotationWidget pWidget, object pValue);
        /// <summary>
        /// Applies pHandler to the field's own widget and then recursively to every kid's widgets,
        /// so one script assignment changes all widget instances of the field.
        /// </summary>
        private void ProcessUpdateWidget(AcroFormField pField, UpdateWidgetHanlder pHandler, object pValue)
        {
            // When the trigger is ignoring updates the whole subtree is skipped, kids included,
            // and the caller gets no error.
            if (pField.Trigger != null && pField.Trigger.IsIgnoringFieldUpdates) // see Issue 63918
                return; // Ignored during a field eval function

            AnnotationWidget oWidget = pField.Widget;
            if (oWidget != null)
            {
                // Each widget is put in edit mode before the handler changes it and rebuilt
                // afterwards, so its appearance is regenerated from the new state.
                m_oJSDoc.StartTransaction();
                oWidget.Edit();
                pHandler(oWidget, pValue);
                oWidget.Rebuild();
            }
            // Kids are visited even when this field has no widget, which is how a parent that only
            // groups widget kids still gets every kid updated.
            if (pField.Kids != null)
            {
                foreach (AcroFormField childField in pField.Kids)
                {
                    ProcessUpdateWidget(childField, pHandler, pValue);
                }
            }
        }
        /// <summary>
        /// Set property value
        /// </summary>
        public object value
        {
            // Builds the script-visible value from the field type: text, combo box,
            // single-selection list box and check box produce a string that is then turned into a
            // number or boolean where possible.
            get
            {
                bool IsValueText = false;
                string sValue = null;
                // If the field is a text field, we can fill in the defaultTranslated:string property, if there's a value
                if (m_oField is AcroFormFieldText)
                {
                    IsValueText = true;
                    sValue = (m_oField as AcroFormFieldText).Value;
                }

                // Combo box selections --- cannot use SelectedOption astheir behavior differs
                if (m_oField is AcroFormFieldChoiceComboBox)
                {
                    IsValueText = true;
                    AcroFormFieldChoiceComboBox oComboBox = (m_oField as AcroFormFieldChoiceComboBox);
                    // Takes the combo box text through GetText(true) rather than its selected
                    // option, so an edited entry that matches no option is still returned.
                    sValue = oComboBox.GetText(true);
                }

                // List box selections
                if (m_oField is AcroFormFieldChoiceListBox)
                {
                    AcroFormFieldChoiceListBox listBox = (m_oField as AcroFormFieldChoiceListBox);
                    List<int> iSelIndices = listBox.SelectedIndices;
                    int count = iSelIndices.Count;

                    // Multiple selections, return an Array
                    if (count != 1)
                    {
                        string[] arrValue = new string[count];
                        for (int i = 0; i < count; i++)
                        {
                            // Each selected index is mapped to that option's export value, in the
                            // order SelectedIndices lists them.
                            arrValue[i] = listBox.Options[iSelIndices[i]].Value;
                        }
                        return arrValue;
                    }
                    // Single selection, fall through and return that single value
                    else
                    {
                        IsValueText = true;
                        // Exactly one selection returns its export value and goes through the same
                        // number and boolean conversion as text fields.
                        sValue = listBox.Options[iSelIndices[0]].Value;
                    }
                }

                // If we have a single value, process checkbox values into numeric values if possible,
                // then return it
                if (m_oField is AcroFormFieldButtonCheckBox)
                {
                    IsValueText = true;
                    AcroFormFieldButtonCheckBox cb = (m_oField as AcroFormFieldButtonCheckBox);
                    sValue = cb.Value;
                }

                if (IsValueText)
                {
                    // A missing value becomes the empty string, which parses as neither number nor
                    // boolean and so is returned as "".
                    if (sValue == null)
                        sValue = "";

                    double value;
                    // Parsing uses the fixed PDFUtil.NFI format, not the thread culture, so a
                    // stored "12.50" returns the number 12.5 and "0012" returns 12.
                    if (double.TryParse(sValue, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out value))
                    {
                        // "NaN" is not valid in JavaScript
                        if (double.IsNaN(value))
                            return 0;

                        return value;
                    }

                    bool boolVal;
                    // bool.TryParse ignores case, so a stored "True" or "false" comes back as a
                    // script boolean.
                    if (bool.TryParse(sValue, out boolVal))
                        return boolVal;

                    // Anything else, such as "Off" or "abc", is returned as the original string.
                    return sValue;
                }
                else
                {
                    // For buttons we probably should look at onState instead
                    return "";
                }
            }
            // Only text, combo box, list box and check box fields are written; for any other type
            // the value is converted and then dropped without error.
            set
            {
                if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
                {
                    throw new JSError(JSErrorEnum.NotPermitted);
                }
                // A string with the items' export values comma-delimited e.g. "1,2,3" (i.e. multiple selection)
                if (value is IList<object>)
                {
                    // Array assignment is honoured only for list boxes; the list box must allow
                    // multiple selection.
                    if (m_oField is AcroFormFieldChoiceListBox)
                    {
                        AcroFormFieldChoiceListBox pLBList = (m_oField as AcroFormFieldChoiceListBox);
                        if (!pLBList.MultiSelect)
                            throw new JSError(JSErrorEnum.WrongParam);

                        IList<object> delimitedValue = value as IList<object>;
                        if (delimitedValue == null) throw new JSError(JSErrorEnum.WrongParam);

                        List<string> values = new List<string>();
                        for (int i = 0; i < delimitedValue.Count; ++i)
                        {
                            // Each element must already be a string; a number inside the array is
                            // rejected with WrongParam.
                            string currentValue = delimitedValue[i] as string;
                            if (currentValue == null)
                                throw new JSError(JSErrorEnum.WrongParam);
                            values.Add(currentValue);
                        }
                        // The whole list of export values is passed in one call, replacing the
                        // current selection.
                        pLBList.SetValue(CommitKeyEnu.CommittedMouse, values, true, false);
                        return;
                    }
                    // Arrays assigned to any other field type return without any change.
                    return;
                }

                // At this point we expect the value to be a String, convert it if it's a non-native
                // JavaScript number
                string sVal = null;
                // Cleared only when the value has an unsupported type, which skips the write
                // below.
                bool fOkay = true;
                // Script strings arrive as string; numbers and booleans are turned into text below
                // so every field type receives a string.
                string stringValue = value as string;
                if (stringValue != null)
                {
                    sVal = stringValue;
                }
                else if (value is Single)
                {
                    // Numbers are formatted with PDFUtil.NFI, the same format the getter parses
                    // with, so a number written and read back keeps its value.
                    sVal = ((Single)value).ToString(PDFUtil.NFI);
                }
                else if (value is double)
                {
                    sVal = ((double)value).ToString(PDFUtil.NFI);
                }
                else if (value is long)
                {
                    sVal = ((long)value).ToString(PDFUtil.NFI);
                }
                else if (value is Int32)
                {
                    sVal = ((Int32)value).ToString(PDFUtil.NFI);
                }
                else if (value is bool)
                {
                    bool boolValue = (bool)value;
                    // Booleans are written in lower case, matching what the getter's bool.TryParse
                    // accepts.
                    sVal = boolValue ? "true" : "false";
                }
                else
                {
                    // Unsupported values, such as script objects, only log a warning naming the
                    // field; no exception reaches the script.
                    m_oJSDoc.Warn("Invalid set for field " + m_sName + " - value is " + value);
                    fOkay = false;
                    // Anything else is invalid
                }

                if (fOkay)
                {
                    if (sVal == null)
                        sVal = "";

                    // PDF supports Unix, Windows, and Macintosh end of lines
                    sVal = sVal.Replace("\r\n", "\r");
                    sVal = sVal.Replace("\n", "\r");

                    // Text fields get the value with a fixed default style string, so plain
                    // assignments carry a 12 point Helvetica, left-aligned, black style.
                    if (m_oField is AcroFormFieldText)
                    {
                        (m_oField as AcroFormFieldText).SetValue(CommitKeyEnu.CommittedMouse, sVal, null, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000");
                    }
                    else if (m_oField is AcroFormFieldChoiceComboBox)
                    {
                        AcroFormFieldChoiceComboBox pCB = (m_oField as AcroFormFieldChoiceComboBox);
                        // Combo boxes take the value as a one-element list; the value need not
                        // match an existing option.
                        List<string> value2 = new List<string>();
                        value2.Add(sVal);

                        pCB.SetValue(CommitKeyEnu.CommittedMouse, value2, true, false);
                    }
                    else if (m_oField is AcroFormFieldChoiceListBox)
                    {
                        bool foundOption = false;
                        AcroFormFieldChoiceListBox pLBList = (m_oField as AcroFormFieldChoiceListBox);

                        foreach (AcroFormFieldChoice.ChoiceOptionItem pOption in pLBList.Options)
                        {
                            // The match is exact and case-sensitive against export values, not
                            // display labels.
                            if (pOption.Value == sVal)
                            {
                                foundOption = true;
                                break;
                            }
                        }

                        // List boxes refuse a value that is not one of their options.
                        if (!foundOption)
                            throw new JSError(JSErrorEnum.WrongParam);

                        // List box only supports having 1 selection through the value property
                        List<string> sValues = new List<string>();
                        sValues.Add(sVal);
                        pLBList.SetValue(CommitKeyEnu.CommittedMouse, sValues, true, false);
                    }
                    else if (m_oField is AcroFormFieldButtonCheckBox)
                    {
                        AcroFormFieldButtonCheckBox pCheckBox = (m_oField as AcroFormFieldButtonCheckBox);
                        // Check boxes store the string directly, so "Off" or an export value
                        // selects the matching state.
                        pCheckBox.Value = sVal;
                    }
                }
            }
        }
        /// <summary>
        /// JavaScript method GetValueAsString
        /// </summary>
        /// <returns></returns>
        public string GetValueAsString()
        {
            // Produces the same text as the value getter but without numeric or boolean
            // conversion; pushbuttons, signatures and other unhandled types throw
            // NotSupportedFieldType.
            bool bIsValueText = false;
            string strValue = null;

            if (m_oField is AcroFormFieldText)
            {
                bIsValueText = true;
                strValue = (m_oField as AcroFormFieldText).Value;
            }

            if (m_oField is AcroFormFieldChoiceComboBox)
            {
                bIsValueText = true;
                AcroFormFieldChoiceComboBox oComboBox = (m_oField as AcroFormFieldChoiceComboBox);
                strValue = oComboBox.GetText(true);
            }

            if (m_oField is AcroFormFieldChoiceListBox)
            {
                bIsValueText = true;
                AcroFormFieldChoiceListBox pOLBList = (m_oField as AcroFormFieldChoiceListBox);
                List<int> iSelIndices = pOLBList.SelectedIndices;

                // With zero or several selections strValue stays null and the method returns "".
                if (iSelIndices.Count == 1)
                {
                    strValue = pOLBList.Options[iSelIndices[0]].Value;
                }
            }

            if (m_oField is AcroFormFieldButtonCheckBox)
            {
                bIsValueText = true;
                AcroFormFieldButtonCheckBox pCB = (m_oField as AcroFormFieldButtonCheckBox);
                strValue = pCB.Value;
            }

            if (bIsValueText)
            {
                if (strValue == null)
                    strValue = "";
                return strValue;
            }

            throw new JSError(JSErrorEnum.NotSupportedFieldType);
        }
        /// <summary>
        /// JavaScript method getArray
        /// </summary>
        /// <returns></returns>
        public Object getArray()
        {
            // Collects the terminal fields under this field and returns a script array of their
            // wrappers, looked up by full name through the document.
            List<AcroFormField> terminalFields = new List<AcroFormField>();
            BuildTerminalChildren(m_oField, terminalFields);
            // Each entry is whatever m_oJSDoc.GetField returns for that terminal field's full
            // name.
            return m_oJSDoc.CreateArrayWrapper(terminalFields.Select(x => m_oJSDoc.GetField(x.NameFull)));
        }

        /// <summary>
        /// Construct a collective list of all terminal children of the passed-in field and store them in
        /// the list passed in
        /// </summary>
        /// <param name="pField"></param>
        /// <param name="pTerminalChildren"></param>
        private void BuildTerminalChildren(AcroFormField pField, List<AcroFormField> pTerminalChildren)
        {
            // A field whose Kids is null adds nothing; a field is taken as terminal when it has a
            // partial name or no kids and none of its kids has a partial name, meaning its kids
            // are only widgets.
            if (pField.Kids != null)
            {
                if (!String.IsNullOrEmpty(pField.NamePartial) || pField.Kids.Count == 0)
                {
                    bool bHasTerminalKid = false;
                    foreach (AcroFormField kid in pField.Kids)
                    {
                        if (!String.IsNullOrEmpty(kid.NamePartial))
                        {
                            bHasTerminalKid = true;
                            break;
                        }
                    }

                    // When any kid is named the field is a grouping node, so the search descends
                    // into the kids instead.
                    if (bHasTerminalKid == false)
                    {
                        pTerminalChildren.Add(pField);
                        return;
                    }
                }
                // Unnamed fields with kids always descend, so their named descendants are
                // collected in kid order.
                foreach (AcroFormField childField in pField.Kids)
                {
                    BuildTerminalChildren(childField, pTerminalChildren);
                }
            }
        }
        #region PushButton Specific
        /// <summary>
        /// ButtonAlignX - Supported
        /// </summary>
        /// <returns></returns>
        public int GetButtonAlignX()
        {
            // The stored fraction is scaled to a percentage and truncated, so 0.5 reads as 50 and
            // 0.333 reads as 33.
            return (int)(ProcessGetWidget(m_oField).IconProportionFractionLeft * 100);
        }
        /// <summary>
        /// ButtonAlignX - Supported
        /// </summary>
        /// <param name="value"></param>
        public void SetButtonAlignX(int value)
        {
            // Each setter in this class starts with this same fill-form permission check and
            // throws NotPermitted before any change is made.
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            ProcessUpdateWidget(m_oField, ProcessSetButtonAlignX, value);
        }
        private void ProcessSetButtonAlignX(AnnotationWidget pWidget, object pValue)
        {
            // Integer division is avoided by dividing by 100.0f, so a script value of 25 stores
            // 0.25.
            pWidget.IconProportionFractionLeft = (int)pValue / 100.0f;
        }

        /// <summary>
        /// ButtonAlignY - Supported
        /// </summary>
        /// <returns></returns>
        public int GetButtonAlignY()
        {
            // Same percentage conversion as buttonAlignX, applied to the bottom fraction.
            return (int)(ProcessGetWidget(m_oField).IconProportionFractionBottom * 100);
        }
        /// <summary>
        /// ButtonAlignY - Supported
        /// </summary>
        /// <param name="value"></param>
        public void SetButtonAlignY(int value)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            ProcessUpdateWidget(m_oField, ProcessSetButtonAlignY, value);
        }
        private void ProcessSetButtonAlignY(AnnotationWidget pWidget, object pValue)
        {
            // The value is boxed as int by SetButtonAlignY, so the cast here matches.
            pWidget.IconProportionFractionBottom = (int)pValue / 100.0f;
        }

        /// <summary>
        /// ButtonFitBounds - Supported
        /// </summary>
        public bool GetButtonFitBounds()
        {
            // Reads the first widget only.
            return ProcessGetWidget(m_oField).IconDesregardBorders;
        }
        /// <summary>
        /// ButtonFitBounds - Supported
        /// </summary>
        public void SetButtonFitBounds(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Unlike most setters this changes only the first widget found, not every widget in
            // the subtree.
            AnnotationWidget pWidget = ProcessGetWidget(m_oField);

            // Try and protect them from themselves
            if (val && !Annotation.IsColorTransparent(pWidget.BorderColor))
                throw new JSError(JSErrorEnum.WrongParam);

            // Single-widget version of the Edit, change, Rebuild sequence that ProcessUpdateWidget
            // repeats per widget.
            m_oJSDoc.StartTransaction();
            pWidget.Edit();
            pWidget.IconDesregardBorders = val;
            pWidget.Rebuild();
        }

        /// <summary>
        /// ButtonPosition - Partly Supported: No icons, only caption
        /// </summary>
        /// <returns></returns>
        public int GetButtonPosition()
        {
            // The layout mode enum is returned as its underlying integer.
            return (int)ProcessGetWidget(m_oField).PushbuttonLayoutMode;
        }
        /// <summary>
        /// ButtonPosition - Partly Supported: No icons, only caption
        /// </summary>
        /// <param name="value"></param>
        public void SetButtonPosition(int value)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            //We can't set anything but the caption
            PushbuttonLayoutModeEnu pos = (PushbuttonLayoutModeEnu)value;
            // The integer is cast to the enum without a range check, so the number is stored as
            // given.
            ProcessUpdateWidget(m_oField, ProcessSetButtonPosition, pos);
        }
        private void ProcessSetButtonPosition(AnnotationWidget pWidget, object pValue)
        {
            // Unboxes the enum value boxed by SetButtonPosition.
            pWidget.PushbuttonLayoutMode = (PushbuttonLayoutModeEnu)pValue;
        }

        /// <summary>
        /// ButtonScaleHow - Implemented, does not longer require disc_icsvis
        /// </summary>
        /// <returns></returns>
        public int GetButtonScaleHow()
        {
            // The scaling mode enum is returned as its underlying integer.
            return (int)ProcessGetWidget(m_oField).PushbuttonIconScalingMode;
        }
        /// <summary>
        /// ButtonScaleHow - Implemented, does not longer require disc_icsvis
        /// </summary>
        /// <param name="value"></param>
        public void SetButtonScaleHow(int value)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Cast without a range check, as with buttonPosition.
            PushbuttonIconScalingModeEnu scaleHow = (PushbuttonIconScalingModeEnu)value;
            ProcessUpdateWidget(m_oField, ProcessSetButtonScaleHow, scaleHow);
        }
        private void ProcessSetButtonScaleHow(AnnotationWidget pWidget, object pValue)
        {
            pWidget.PushbuttonIconScalingMode = (PushbuttonIconScalingModeEnu)pValue;
        }

        /// <summary>
        /// ButtonScaleWhen - Partly Supported: No icons, only caption
        /// </summary>
        /// <returns></returns>
        public int GetButtonScaleWhen()
        {
            // The icon fit mode enum is returned as its underlying integer.
            return (int)ProcessGetWidget(m_oField).PushbuttonIconFitMode;
        }
        /// <summary>
        /// ButtonScaleWhen - Partly Supported: No icons, only caption
        /// </summary>
        /// <param name="value"></param>
        public void SetButtonScaleWhen(int value)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Cast without a range check, as with buttonPosition.
            PushbuttonIconFitModeEnu scaleWhen = (PushbuttonIconFitModeEnu)value;

            ProcessUpdateWidget(m_oField, ProcessSetButtonScaleWhen, scaleWhen);
        }
        private void ProcessSetButtonScaleWhen(AnnotationWidget pWidget, object pValue)
        {
            pWidget.PushbuttonIconFitMode = (PushbuttonIconFitModeEnu)pValue;
        }

        /// <summary>
        /// Highlight - Supported
        /// </summary>
        /// <returns></returns>
        public string GetHighlight()
        {
            // Any enum value not listed below reads as "none".
            var mode = ProcessGetWidget(m_oField).HightlightMode;
            string highlight = "none";

            switch (mode)
            {
                case HighlightingModeEnu.None: highlight = "none"; break;
                case HighlightingModeEnu.Invert: highlight = "invert"; break;
                case HighlightingModeEnu.Push: highlight = "push"; break;
                case HighlightingModeEnu.Outline: highlight = "outline"; break;
            }
            return highlight;
        }
        /// <summary>
        /// Highlight - Supported
        /// </summary>
        /// <param name="text"></param>
        public void SetHighlight(string text)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            HighlightingModeEnu highlight = HighlightingModeEnu.None;

            // An unknown highlight name falls back to None without an error, unlike alignment or
            // border style, which throw.
            switch (text)
            {
                case "none": highlight = HighlightingModeEnu.None; break;
                case "invert": highlight = HighlightingModeEnu.Invert; break;
                case "push": highlight = HighlightingModeEnu.Push; break;
                case "outline": highlight = HighlightingModeEnu.Outline; break;
            }
            ProcessUpdateWidget(m_oField, ProcessSetHighlight, highlight);
        }
        private void ProcessSetHighlight(AnnotationWidget pWidget, object pValue)
        {
            var highlight = (HighlightingModeEnu)pValue;
            pWidget.HightlightMode = highlight;
        }
        #endregion

        #region Text Field Specific
        /// <summary>
        /// When the field has exactly one kid and that kid is unnamed, the kid is returned so reads
        /// and writes reach the kid that carries the field's flags; any other shape returns the
        /// field itself.
        /// </summary>
        private AcroFormField ProcessGetField(AcroFormField pField)
        {
            if (pField.Kids != null && pField.Kids.Count == 1)  // If this field has one kid and that kid is not a real field (no name) then grab it, we'll set the comb on that instead
            {
                AcroFormField pKidField = pField.Kids[0];
                if (String.IsNullOrEmpty(pKidField.NamePartial))
                {
                    return pKidField;
                }
            }

            return pField;
        }

        /// <summary>
        /// Alignment - Supported
        /// </summary>
        /// <returns></returns>
        public string GetAlignment()
        {
            string align = null;
            // The cast result is used directly, so this assumes the resolved field is a text
            // field.
            switch ((ProcessGetField(m_oField) as AcroFormFieldText).Justification)
            {
                case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Left:
                // Left and any unlisted value both read as "left".
                default: align = "left"; break;
                case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Center: align = "center"; break;
                case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Right: align = "right"; break;
            }
            return align;
        }
        /// <summary>
        /// Alignment - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetAlignment(string val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            Mirilix.Types.Core.Enums.HorizontalAlignmentEnum align;

            switch (val)
            {
                case "left": align = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Left; break;
                case "center": align = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Center; break;
                case "right": align = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Right; break;
                // Unlike highlight, an unknown alignment name throws WrongParam and nothing is
                // changed.
                default: throw new JSError(JSErrorEnum.WrongParam);
            }
            // The new justification is set on the form field behind each widget, with a rebuild
            // per widget.
            ProcessUpdateWidget(m_oField, ProcessSetAlignment, align);
        }
        private void ProcessSetAlignment(AnnotationWidget pWidget, object pValue)
        {
            var align = (Mirilix.Types.Core.Enums.HorizontalAlignmentEnum)pValue;
            (pWidget.FormField as AcroFormFieldText).Justification = align;
        }

        /// <summary>
        /// Charlimit - Supported
        /// </summary>
        /// <returns></returns>
        public int GetCharLimit()
        {
            // Reads MaxLen from the field itself rather than the resolved kid.
            return (m_oField as AcroFormFieldText).MaxLen;
        }
        /// <summary>
        /// Charlimit - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetCharLimit(int val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Only the field's own widget is edited and rebuilt here; the field must have a
            // widget.
            AcroFormFieldText pField = (m_oField as AcroFormFieldText);
            m_oJSDoc.StartTransaction();
            pField.Widget.Edit();
            pField.MaxLen = val;
            pField.Widget.Rebuild();
        }

        /// <summary>
        /// Comb - Ignored
        /// </summary>
        /// <returns></returns>
        public bool GetComb()
        {
            // Read from the resolved kid, where comb is set.
            return (ProcessGetField(m_oField) as AcroFormFieldText).Comb;
        }
        /// <summary>
        /// Comb - Ignored
        /// </summary>
        /// <param name="val"></param>
        public void SetComb(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // The compatibility check and the update both use the resolved kid, not m_oField.
            AcroFormFieldText pField = ProcessGetField(m_oField) as AcroFormFieldText;

            // Make sure the field can be a "comb" field
            if (val && (pField.Multiline || pField.Password || pField.FileSelect))
                throw new JSError(JSErrorEnum.WrongParam);

            // Passing the resolved field means the update walk starts at the kid.
            ProcessUpdateWidget(pField, ProcesSetComb, val);
        }
        private void ProcesSetComb(AnnotationWidget pWidget, object pValue)
        {
            bool val = (bool)pValue;
            AcroFormFieldText pField = pWidget.FormField as AcroFormFieldText;

            // The field behind the widget receives the flag, so one flag change per widget in the
            // walk.
            pField.Comb = val;

            // DoNotScroll must always be set when Comb is
            if (val)
                pField.DoNotScroll = val;
        }

        /// <summary>
        /// DefaultStyle - Supported
        /// </summary>
        /// <returns></returns>
        public JSSpan GetDefaultStyle()
        {
            // Returns the rich-text default group of the text field as a span object; fields
            // without rich text throw NotSupportedFieldType.
            AcroFormFieldText field = m_oField as AcroFormFieldText;

            // If this is a PDF/E prepared field it will be a parent field with the format and
            // value on the kid field
            if (field.Kids != null && field.Kids.Count > 0 && String.IsNullOrEmpty(field.Kids[0].NamePartial))
                field = field.Kids[0] as AcroFormFieldText;

            if (field.RichText == null)
                throw new JSError(JSErrorEnum.NotSupportedFieldType);

            // A fresh default group is generated from the rich-text body on every read, so
            // changing the returned span does not alter the field until it is assigned back.
            IRichTextCopyItemItem item = field.RichText.Body.GenerateDefaultGroup();
            return new JSSpan(m_oField.Document.JavaScriptContext, item);
        }
        /// <summary>
        /// DefaultStyle - Supported
        /// </summary>
        /// <param name="value"></param>
        public void SetDefaultStyle(JSSpan value)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            AcroFormFieldText field = m_oField as AcroFormFieldText;

            // If this is a PDF/E prepared field it will be a parent field with the format and
            // value on the kid field
            if (field.Kids != null && field.Kids.Count > 0 && String.IsNullOrEmpty(field.Kids[0].NamePartial))
                field = field.Kids[0] as AcroFormFieldText;

            if (field.RichText == null)
                throw new JSError(JSErrorEnum.WrongParam);

            // The span must convert to a rich-text item; otherwise WrongType is thrown and nothing
            // changes.
            if(!value.TryCreateCopyItemItem(out IRichTextCopyItemItem item))
                throw new JSError(JSErrorEnum.WrongType);

            // Only the rich-text default group is replaced here; widget attributes follow below.
            field.RichText.Body.SetDefaultGroup(item);

            // Also set the normal field attributes from this default item
            AnnotationWidget widget = field.Widget;
            if (widget != null)
            {
                // Font, color and size are copied from the updated body, with false passed where
                // the other setters pass true.
                widget.FontItem = field.RichText.Body.FontItem;
                widget.SetTextColor(field.RichText.Body.Color, false);
                widget.SetFontSizeRaw(field.RichText.Body.FontSize, false);

                // Justification is copied to the field only when it has a widget, together with
                // the other attributes.
                field.Justification = field.RichText.Body.Justification;
            }

            // Update the value which will cascade down to the rich text in editable fields in Reader
            field.SetValue(CommitKeyEnu.CommittedMouse);
        }

        /// <summary>
        /// DoNotScroll - Ignore
        /// </summary>
        /// <returns></returns>
        public bool GetDoNotScroll()
        {
            // Reads the flag on the resolved kid.
            return (ProcessGetField(m_oField) as AcroFormFieldText).DoNotScroll;
        }

        /// <summary>
        /// DoNotScroll - Ignore
        /// </summary>
        /// <param name="val"></param>
        public void SetDoNotScroll(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Every widget's form field receives the flag; nothing else changes.
            ProcessUpdateWidget(m_oField, ProcesSetDoNotScroll, val);
        }
        private void ProcesSetDoNotScroll(AnnotationWidget pWidget, object pValue)
        {
            bool val = (bool)pValue;
            (pWidget.FormField as AcroFormFieldText).DoNotScroll = val;
        }

        /// <summary>
        /// DoNotSpellCheck - Ignore
        /// </summary>
        /// <returns></returns>
        public bool GetDoNotSpellCheck()
        {
            // Reads the flag on the resolved kid.
            return (ProcessGetField(m_oField) as AcroFormFieldText).DoNotSpellCheck;
        }
        /// <summary>
        /// DoNotSpellCheck - Ignore
        /// </summary>
        /// <param name="val"></param>
        public void SetDoNotSpellCheck(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Applied to every widget's form field in the subtree.
            ProcessUpdateWidget(m_oField, ProcesSetDoNotSpellCheck, val);
        }
        private void ProcesSetDoNotSpellCheck(AnnotationWidget pWidget, object pValue)
        {
            bool val = (bool)pValue;
            (pWidget.FormField as AcroFormFieldText).DoNotSpellCheck = val;
        }

        /// <summary>
        /// FileSelect - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetFileSelect()
        {
            // Reads the flag on the resolved kid.
            return (ProcessGetField(m_oField) as AcroFormFieldText).FileSelect;
        }

        private delegate void UpdateFormFieldHandler(AcroFormField pField, object pValue);
        /// <summary>
        /// Field-level counterpart of ProcessUpdateWidget: this field and every descendant is
        /// edited, changed by pHandler and rebuilt in tree order; it has no ignore-updates check.
        /// </summary>
        private void ProcessUpdateField(AcroFormField pField, UpdateFormFieldHandler pHandler, object pValue)
        {
            m_oJSDoc.StartTransaction();
            pField.Edit();
            pHandler(pField, pValue);
            pField.Rebuild();

            if (pField.Kids != null)
            {
                foreach (AcroFormField childField in pField.Kids)
                {
                    ProcessUpdateField(childField, pHandler, pValue);
                }
            }
        }
        /// <summary>
        /// FileSelect - Supported; Trusted
        /// </summary>
        /// <param name="val"></param>
        public void SetFileSelect(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Besides the fill-form permission this property also needs a privileged script
            // context.
            if (!m_oField.Document.JavaScriptContext.HasPrivileges())
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            AcroFormFieldText field = ProcessGetField(m_oField) as AcroFormFieldText;

            // Their are some extra rules that these fields must conform to, otherwise treated as NOP
            if (val && (field.Multiline ||
                        field.Password ||
                        !field.DoNotSpellCheck ||
                        field.MaxLen > 0 ||
                        !String.IsNullOrEmpty(field.DefaultValue)))
                return;

            // When enabling, a field that is multiline, password, spell-checked, length-limited or
            // has a default value returns above without any change or error; disabling is always
            // applied.
            ProcessUpdateField(field, ProcesSetFileSelect, val);
        }
        private void ProcesSetFileSelect(AcroFormField pField, object pValue)
        {
            // pField must be a text field; kid fields reached by the walk are cast the same way.
            bool val = (bool)pValue;
            (pField as AcroFormFieldText).FileSelect = val;
        }

        /// <summary>
        /// Multiline - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetMultiline()
        {
            // Reads the flag on the resolved kid.
            return (ProcessGetField(m_oField) as AcroFormFieldText).Multiline;
        }
        /// <summary>
        /// Multiline - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetMultiline(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Each widget's form field is made multiline or single-line and rebuilt.
            ProcessUpdateWidget(m_oField, ProcessSetMultiline, val);
        }
        private void ProcessSetMultiline(AnnotationWidget pWidget, object pValue)
        {
            bool val = (bool)pValue;
            (pWidget.FormField as AcroFormFieldText).Multiline = val;
        }

        /// <summary>
        /// Password - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetPassword()
        {
            // Reads the flag on the resolved kid.
            return (ProcessGetField(m_oField) as AcroFormFieldText).Password;
        }
        /// <summary>
        /// Password - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetPassword(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Applied to every widget's form field in the subtree.
            ProcessUpdateWidget(m_oField, ProcessSetPassword, val);
        }
        private void ProcessSetPassword(AnnotationWidget pWidget, object pValue)
        {
            bool val = (bool)pValue;
            (pWidget.FormField as AcroFormFieldText).Password = val;
        }
        /// <summary>
        /// RichText - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetRichText()
        {
            // Reads the rich-text support flag on the resolved kid.
            return (ProcessGetField(m_oField) as AcroFormFieldText).SupportRichText;
        }
        /// <summary>
        /// RichText - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetRichText(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Only the support flag changes; existing rich-text content is left as is.
            ProcessUpdateWidget(m_oField, ProcessSetRichText, val);
        }
        private void ProcessSetRichText(AnnotationWidget pWidget, object pValue)
        {
            bool val = (bool)pValue;
            (pWidget.FormField as AcroFormFieldText).SupportRichText = val;
        }
        /// <summary>
        /// RichValue - Supported
        /// </summary>
        /// <returns></returns>
        public object GetRichValue()
        {
            // Returns the rich text of the field as a script array of span objects, one per group;
            // fields without rich text throw NotSupportedFieldType.
            AcroFormFieldText field = m_oField as AcroFormFieldText;

            // If this is a PDF/E prepared field it will be a parent field with the format and
            // value on the kid field
            if (field.Kids != null && field.Kids.Count > 0 && String.IsNullOrEmpty(field.Kids[0].NamePartial))
                field = field.Kids[0] as AcroFormFieldText;

            if (field.RichText == null)
                throw new JSError(JSErrorEnum.NotSupportedFieldType);

            // Works on a copy, so spans in the returned array are detached from the field.
            IRichTextCopyItem pCopyItem = field.RichText.Copy();
            IRichTextCopyItemItem pItem;
            JSArray pJSArray = this.m_oJSDoc.Document.JavaScriptContext.CreateArrayWrapper();

            for (int i = 0; i < pCopyItem.Groups.Count; ++i)
            {
                pItem = pCopyItem.Groups[i];
                JSSpan pSpan = new JSSpan(m_oJSDoc.Document.JavaScriptContext, pItem);
                pJSArray.Push(pSpan);
            }

            // Spans appear in group order.
            return pJSArray.ScriptObject;
        }
        /// <summary>
        /// RichValue - Supported
        /// </summary>
        /// <returns></returns>
        public void SetRichValue(ScriptObject arrayObj)
        {
            // Builds a new rich-text copy from the script array and loads it into the field,
            // replacing the whole rich value.
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
                throw new JSError(JSErrorEnum.NotPermitted);

            JSArray pJSArray = new JSArray(arrayObj);
            int iLength = pJSArray.Length;
            // A negative length from the wrapper marks something that is not an array and is
            // rejected.
            if (iLength < 0)
                throw new JSError(JSErrorEnum.WrongType);

            // The new content is assembled completely before the field is touched, so a bad
            // element leaves the field unchanged.
            IRichTextCopyItem pCopyItem = PDFFactory.Internal.CreateRichTextCopyItem(null);

            for (int i = 0; i < iLength; ++i)
            {
                Object pValue = pJSArray[i];
                // Null or undefined entries are skipped, so [span, null, span] yields two groups.
                if (pValue == null)
                    continue;

                {
                    // Existing span objects are converted directly; a span that cannot produce an
                    // item throws WrongType.
                    JSSpan pSpan = pValue as JSSpan;
                    if (pSpan != null)
                    {
                        if(pSpan.TryCreateCopyItemItem(out IRichTextCopyItemItem copyItem))
                            pCopyItem.AddGroup(copyItem);
                        else
                            throw new JSError(JSErrorEnum.WrongType);
                        
                        continue;
                    }
                }

                {
                    // Plain script objects such as {text: "x"} are wrapped in a span first and
                    // then converted the same way.
                    ScriptObject scriptObj = pValue as ScriptObject;
                    if (scriptObj != null)
                    {
                        JSSpan pSpan = new JSSpan(scriptObj);

                        if(pSpan.TryCreateCopyItemItem(out IRichTextCopyItemItem pGroup))
                            pCopyItem.AddGroup(pGroup);
                        else 
                            throw new JSError(JSErrorEnum.WrongType);
                        
                        continue;
                    }

                }
                // Any element that is neither span nor script object, for example a bare string,
                // rejects the whole array.
                throw new JSError(JSErrorEnum.WrongType);
            }

            // The target is resolved only after parsing succeeded, using the same unnamed first
            // kid rule as the getter.
            AcroFormFieldText field = m_oField as AcroFormFieldText;

            // If this is a PDF/E prepared field it will be a parent field with the format and
            // value on the kid field
            if (field.Kids != null && field.Kids.Count > 0 && String.IsNullOrEmpty(field.Kids[0].NamePartial))
                field = field.Kids[0] as AcroFormFieldText;

            if (field.RichText == null)
                throw new JSError(JSErrorEnum.WrongParam);

            // The parsed content replaces the field's rich text in one step.
            field.RichText.LoadCopyItem(pCopyItem);

            // Update the value which will cascade down to the rich text in editable fields in Reader
            field.SetValue(CommitKeyEnu.CommittedMouse);
        }
        #endregion

        #region Choice Fields Specific
        /// <summary>
        /// CommmitOnSelChange - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetCommmitOnSelChange()
        {
            // Reads the flag from the resolved field.
            return (ProcessGetField(m_oField) as AcroFormFieldChoice).CommitOnSelChange;
        }
        /// <summary>
        /// CommmitOnSelChange - Supported
        /// </summary>
        public void SetCommitOnSelChange(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Set on the field and every descendant, each edited and rebuilt.
            ProcessUpdateField(m_oField, ProcessSetCommitOnSelChange, val);
        }
        private void ProcessSetCommitOnSelChange(AcroFormField pField, object pValue)
        {
            bool val = (bool)pValue;
            (pField as AcroFormFieldChoice).CommitOnSelChange = val;
        }

        /// <summary>
        /// CurrentValueIndices - Supported
        /// </summary>
        /// <returns></returns>
        public object GetCurrentValueIndices()
        {
            // Returns a number for zero or one selection and an array for several: list boxes
            // report all selected indices, other choice fields their single SelectedIndex.
            AcroFormFieldChoice pField = m_oField as AcroFormFieldChoice;
            List<int> currentIndices = null;

            if (pField is AcroFormFieldChoiceListBox)
            {
                AcroFormFieldChoiceListBox listBox = (pField as AcroFormFieldChoiceListBox);
                currentIndices = listBox.SelectedIndices;
            }
            else
            {
                // Non-list-box choice fields always yield exactly one index, so they return a
                // number, whatever SelectedIndex holds.
                currentIndices = new List<int>();
                currentIndices.Add(pField.SelectedIndex);
            }

            // Return in native JavaScript format, an Array or a Number
            if (currentIndices.Count > 1)
            {
                // Several selections come back as a script array in SelectedIndices order.
                JSArray jsArray = m_oJSDoc.Document.JavaScriptContext.CreateArrayWrapper();
                for (int i = 0; i < currentIndices.Count; ++i)
                {
                    int currIndex = currentIndices[i];
                    jsArray.Push(currIndex);
                }

                return jsArray.ScriptObject;
            }
            else if (currentIndices.Count == 1)
                return currentIndices[0];
            else
                return -1;
        }
        /// <summary>
        /// CurrentValueIndices - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetCurrentValueIndices(System.Object val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            AcroFormFieldChoice pField = ProcessGetField(m_oField) as AcroFormFieldChoice;
            {
                #region int check
                // A single number sets SelectedIndex directly, without permission-free paths,
                // transaction or rebuild calls of its own.
                if (val is int)
                {
                    int valAsInt = (int)val;
                    pField.SelectedIndex = valAsInt;
                    return;
                }
                #endregion

            }

            {
                // An array is accepted only for list boxes; for a combo box it falls through to
                // WrongType.
                ScriptObject scriptObj = val as ScriptObject;
                if (scriptObj != null)
                {
                    if (m_oJSDoc.Document.JavaScriptContext.IsArray(scriptObj))
                    {
                        JSArray pJSArray = new JSArray(scriptObj);
                        int iLength = pJSArray.Length;

                        if (iLength >= 0)
                        {
                            List<Int32> pValues = new List<Int32>();
                            for (int i = 0; i < iLength; ++i)
                            {
                                // Each element is converted with Convert.ToInt32, so 1.6 selects
                                // index 2 and a non-numeric entry throws from the conversion.
                                pValues.Add(Convert.ToInt32(pJSArray[i]));
                            }

                            {
                                AcroFormFieldChoiceListBox pField2 = pField as AcroFormFieldChoiceListBox;
                                if (pField2 != null)
                                {
                                    // The list box receives the whole index list in one call.
                                    pField2.SetSelectedIndices(pValues);
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // Reached for strings, non-array objects and arrays on non-list-box fields.
            throw new JSError(JSErrorEnum.WrongType);

        }

        /// <summary>
        /// NumItems - Supported
        /// </summary>
        /// <returns></returns>
        public int GetNumItems()
        {
            // Counts the options of the field itself, not of the resolved kid.
            return (m_oField as AcroFormFieldChoice).Options.Count;
        }

        /// <summary>
        /// Editable - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetEditable()
        {
            // Reads the edit flag from the resolved field.
            return (ProcessGetField(m_oField) as AcroFormFieldChoiceComboBox).EditFlag;
        }
        /// <summary>
        /// Editable - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetEditable(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Set on the field and every descendant.
            ProcessUpdateField(m_oField, ProcessSetEditable, val);
        }
        private void ProcessSetEditable(AcroFormField pField, object pValue)
        {
            bool val = (bool)pValue;
            (pField as AcroFormFieldChoiceComboBox).EditFlag = val;
        }

        /// <summary>
        /// MultipleSelection - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetMultipleSelection()
        {
            // Reads the flag from the resolved field.
            return (ProcessGetField(m_oField) as AcroFormFieldChoiceListBox).MultiSelect;
        }
        /// <summary>
        /// MultipleSelection - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetMultipleSelection(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Applied through each widget's form field, unlike editable, which walks the fields.
            ProcessUpdateWidget(m_oField, ProcessSetMultipleSelection, val);
        }
        private void ProcessSetMultipleSelection(AnnotationWidget pWidget, object pValue)
        {
            bool val = (bool)pValue;
            (pWidget.FormField as AcroFormFieldChoiceListBox).MultiSelect = val;
        }
        #endregion

        #region Button Fields Specific
        /// <summary>
        /// ExportValues - Supported
        /// </summary>
        /// <returns></returns>
        public ScriptObject GetExportValues()
        {
            // Copies the check box's export values into a new script array, one entry per value.
            string[] arrExportValues = (m_oField as AcroFormFieldButtonCheckBox).GetExportValues();

            JSArray arr = m_oJSDoc.Document.JavaScriptContext.CreateArrayWrapper();

            foreach (string value in arrExportValues)
            {
                arr.Push(value);
            }

            return arr.ScriptObject;
        }
        /// <summary>
        /// ExportValues - Supported
        /// </summary>
        /// <param name="value"></param>
        public void SetExportValues(ScriptObject value)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Only a real script array is accepted.
            if (!m_oJSDoc.Document.JavaScriptContext.IsArray(value))
                throw new JSError(JSErrorEnum.WrongType);

            JSArray arr = new JSArray(value);
            int iLength = arr.Length;
            string[] sValues = new string[iLength];
            for (int i = 0; i < iLength; ++i)
            {
                object pValue = arr[i];
                // Every element must be a string; numbers are rejected with WrongType and nothing
                // is stored.
                string stringValue = pValue as string;
                if (stringValue != null)
                {
                    sValues[i] = stringValue;
                }
                else
                {
                    throw new JSError(JSErrorEnum.WrongType);
                }
            }
            (m_oField as AcroFormFieldButtonCheckBox).SetExportValues(sValues);
        }

        /// <summary>
        /// RadiosInUnison - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetRadiosInUnison()
        {
            // Read from the field itself.
            return (m_oField as AcroFormFieldButtonCheckBox).RadiosInUnison;
        }
        /// <summary>
        /// RadiosInUnison - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetRadiosInUnison(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            AcroFormFieldButtonCheckBox pRadios = ProcessGetField(m_oField) as AcroFormFieldButtonCheckBox;
            // Only radio button groups can be put in or out of unison; plain check boxes throw
            // WrongParam.
            if (!pRadios.Radio)
                throw new JSError(JSErrorEnum.WrongParam);

            // Only the resolved field is edited and rebuilt, not its widgets individually.
            m_oJSDoc.StartTransaction();
            pRadios.Edit();
            pRadios.RadiosInUnison = val;
            pRadios.Rebuild();
        }

        /// <summary>
        /// Style - Supported
        /// </summary>
        /// <returns></returns>
        public string GetStyle()
        {
            // Any style not listed below reads as "check".
            CheckStyleEnum checkStyle = (ProcessGetField(m_oField) as AcroFormFieldButtonCheckBox).Style;
            string style = "check";

            switch (checkStyle)
            {
                case CheckStyleEnum.Check: style = "check"; break;
                case CheckStyleEnum.Cross: style = "cross"; break;
                case CheckStyleEnum.Diamond: style = "diamond"; break;
                case CheckStyleEnum.Circle: style = "circle"; break;
                case CheckStyleEnum.Star: style = "star"; break;
                case CheckStyleEnum.Square: style = "square"; break;
            }
            return style;
        }
        /// <summary>
        /// Style - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetStyle(string val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            AcroFormFieldButtonCheckBox.CheckStyleEnum checkStyle;

            switch (val)
            {
                case "check": checkStyle = CheckStyleEnum.Check; break;
                case "cross": checkStyle = CheckStyleEnum.Cross; break;
                case "diamond": checkStyle = CheckStyleEnum.Diamond; break;
                case "circle": checkStyle = CheckStyleEnum.Circle; break;
                case "star": checkStyle = CheckStyleEnum.Star; break;
                case "square": checkStyle = CheckStyleEnum.Square; break;
                // Unknown style names throw WrongParam.
                default: throw new JSError(JSErrorEnum.WrongParam);
            }

            ProcessUpdateWidget(m_oField, ProcessSetStyle, checkStyle);
        }
        private void ProcessSetStyle(AnnotationWidget pWidget, object pValue)
        {
            var style = (CheckStyleEnum)pValue;
            (pWidget.FormField as AcroFormFieldButtonCheckBox).Style = style;
        }

        #endregion

        #region JSField Common
        /// <summary>
        /// borderStyle - Supported
        /// </summary>
        /// <returns></returns>
        public string GetBorderStyle()
        {
            // Any border style not listed below reads as "solid".
            Annotation.BorderStyleEnu borderStyle = ProcessGetWidget(m_oField).BorderStyle;
            string style = "solid";

            switch (borderStyle)
            {
                case Annotation.BorderStyleEnu.Solid: style = "solid"; break;
                case Annotation.BorderStyleEnu.Beveled: style = "beveled"; break;
                case Annotation.BorderStyleEnu.Dashed: style = "dashed"; break;
                case Annotation.BorderStyleEnu.Inset: style = "inset"; break;
                case Annotation.BorderStyleEnu.Underline: style = "underline"; break;
            }
            return style;
        }
        /// <summary>
        /// borderStyle - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetBorderStyle(string val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }


            Annotation.BorderStyleEnu borderStyle;
            switch (val)
            {
                case "solid": borderStyle = Annotation.BorderStyleEnu.Solid; break;
                case "beveled": borderStyle = Annotation.BorderStyleEnu.Beveled; break;
                case "dashed": borderStyle = Annotation.BorderStyleEnu.Dashed; break;
                case "inset": borderStyle = Annotation.BorderStyleEnu.Inset; break;
                case "underline": borderStyle = Annotation.BorderStyleEnu.Underline; break;
                // Unknown border style names throw WrongParam and nothing changes.
                default: throw new JSError(JSErrorEnum.WrongParam);
            }
            ProcessUpdateWidget(m_oField, ProcessSetBorderStyle, borderStyle);
        }
        private void ProcessSetBorderStyle(AnnotationWidget pWidget, object pValue)
        {
            var borderStlye = (Annotation.BorderStyleEnu)pValue;
            pWidget.BorderStyle = borderStlye;
            // Dashed borders also get a dash pattern of 3 units; other styles leave the existing
            // pattern untouched.
            if (borderStlye == Annotation.BorderStyleEnu.Dashed)
            {
                pWidget.BorderPattern = new float[] { 3.0f };
            }
        }

        /// <summary>
        /// calcOrderIndex - Partly Supported; 
        /// Does not support the following: 
        /// if the (button) field has an inheritable property the calculation order is ignored
        /// </summary>
        /// <returns></returns>
        public int GetCalcOrderIndex()
        {
            // The calculation index is looked up in the document's form through the field object.
            return m_oJSDoc.Document.DocCatalog.AcroForm.GetCalculationIndex(m_oField);
        }
        /// <summary>
        /// calcOrderIndex - Partly Supported; 
        /// Does not support the following: 
        /// if the (button) field has an inheritable property the calculation order is ignored
        /// </summary>
        /// <param name="index"></param>
        public void SetCalcOrderIndex(int index)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            AcroForm oAcroForm = m_oJSDoc.Document.DocCatalog.AcroForm;

            // If setting this to the same index we don't need to do anything
            if (oAcroForm.GetCalculationIndex(m_oField) == index)
                return;

            // The clamp only handles indexes past the end: with five calculated fields an index of
            // 9 becomes 4.
            int calcCount = oAcroForm.GetCalculationCount();

            if (index >= calcCount)
                index = calcCount - 1;

            {
                // Reordering runs in its own document transaction, marked afterwards so the whole
                // document is rebuilt.
                m_oJSDoc.Document.TransactionStart("*");
                // The order is updated by the field's cross-reference pointer rather than by the
                // field object.
                oAcroForm.UpdateCalculateOrder(m_oField.Dict.PDFXRefPtr, index);
                m_oJSDoc.Document.TransactionEnd();
                m_oJSDoc.Document.TransactionSetRebuildDoc();
            }
        }

        /// <summary>
        /// defaultValue - Supported
        /// </summary>
        /// <returns></returns>
        public string GetDefaultValue()
        {
            // A missing default value reads as "".
            string value = m_oField.DefaultValue;
            if (value == null)
                value = "";

            return value;
        }
        /// <summary>
        ///  defaultValue - Supported
        /// </summary>
        /// <param name="text"></param>
        public void SetDefaultValue(string text)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // The default value is stored on the field only and does not change the current value.
            m_oJSDoc.StartTransaction();
            m_oField.Edit();
            m_oField.DefaultValue = text;
            m_oField.Rebuild();
        }

        /// <summary>
        /// display - Supported; There are cases of hidden="true" and readonly="false" or print="true" and readonly="true" 
        /// that don't map exactly. There is an inconsistency with how PDF and XFA handle these cases. This implementation 
        /// handles the most likely scenarios and reconciles the differences.
        /// </summary>
        /// <returns></returns>
        public int GetDisplay()
        {
            // Maps the first widget's print, hidden and no-view flags to display codes 0 to 3; a
            // field without any widget throws WrongField.
            AnnotationWidget widget = ProcessGetWidget(m_oField);
            if (widget == null)
                throw new JSError(JSErrorEnum.WrongField);

            int display = 0;
            // Only four flag combinations have a code; any other, such as print off and hidden on,
            // falls back to 0.
            if (widget.Print && !widget.HiddenFlag && !widget.NoViewFlag)
                display = 0;
            else if (widget.Print && widget.HiddenFlag && !widget.NoViewFlag)
                display = 1;
            else if (!widget.Print && !widget.HiddenFlag && !widget.NoViewFlag)
                display = 2;
            else if (widget.Print && !widget.HiddenFlag && widget.NoViewFlag)
                display = 3;

            return display;
        }
        /// <summary>
        /// display - Supported; There are cases of hidden="true" and readonly="false" or print="true" and readonly="true" 
        /// that don't map exactly. There is an inconsistency with how PDF and XFA handle these cases. This implementation 
        /// handles the most likely scenarios and reconciles the differences.
        /// </summary>
        /// <param name="display"></param>
        public void SetDisplay(int display)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            ProcessUpdateWidget(m_oField, ProcessSetDisplay, display);
        }
        private void ProcessSetDisplay(AnnotationWidget pWidget, object pValue)
        {
            // Each code sets all three flags at once, so a previous combination is fully replaced.
            switch ((int)pValue)
            {
                case 0: pWidget.Print = true; pWidget.HiddenFlag = false; pWidget.NoViewFlag = false; break;
                case 1: pWidget.Print = true; pWidget.HiddenFlag = true; pWidget.NoViewFlag = false; break;
                case 2: pWidget.Print = false; pWidget.HiddenFlag = false; pWidget.NoViewFlag = false; break;
                case 3: pWidget.Print = true; pWidget.HiddenFlag = false; pWidget.NoViewFlag = true; break;
                // Codes outside 0 to 3 leave the widget unchanged, though it is still edited and
                // rebuilt.
                default: return;
            }
        }

        /// <summary>
        /// doc - Supported
        /// </summary>
        /// <returns></returns>
        private ScriptObject GetDoc()
        {
            // Returns the script proxy of the owning document, not a new wrapper.
            return m_oJSDoc.Proxy;
        }

        /// <summary>
        /// fillColor - Supported
        /// </summary>
        /// <returns></returns>
        public ScriptObject GetFillColor()
        {
            // The first widget's background color is converted into a script color array.
            AnnotationWidget widget = ProcessGetWidget(m_oField);
            BBColor col = widget.BackgroundColor;
            JSColor jsColor = m_oJSDoc.Document.JavaScriptContext.CreateColor(col);
            return jsColor.ScriptObject;
        }
        /// <summary>
        /// fillColor - Supported
        /// </summary>
        /// <param name="o"></param>
        public void SetFillColor(ScriptObject o)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }
            // The script color is parsed once and the same value is applied to every widget.
            BBColor col = AJavaScriptContext.ParseColor(o);

            ProcessUpdateWidget(m_oField, ProcessSetFillColor, col);
        }
        private void ProcessSetFillColor(AnnotationWidget pWidget, object pValue)
        {
            BBColor col = (BBColor)pValue;
            pWidget.BackgroundColor = col;
        }

        /// <summary>
        /// hidden - Partly supports Setting 
        /// The following cannot be mapped correctly because Hidden and noView combinations vary between the formats where certain combinations
        ///   exist in some and not the others:
        ///  XFA print=false hidden=true readonly=?
        ///    - there is no equivalent PDF legacy field
        ///  XFA print=false hidden=false readonly=true
        ///  - no equivalent PDF legacy field
        ///  PDF hidden=true noView=false
        ///  - no equivalent XFA value
        ///  PDF hidden=false noView=false
        ///  - no equivalent XFA value
        /// </summary>
        /// <returns></returns>
        public bool GetHidden()
        {
            // Reads the first widget's hidden flag; a field without widgets throws WrongField.
            AnnotationWidget pWidget = ProcessGetWidget(m_oField);
            if (pWidget == null)
                throw new JSError(JSErrorEnum.WrongField);

            return pWidget.HiddenFlag;
        }

        /// <summary>
        /// Walks the same tree as ProcessUpdateWidget but calls the handler directly, with no
        /// ignore-updates check, transaction, Edit or Rebuild.
        /// </summary>
        private void ProcessTraverseWidget(AcroFormField pField, UpdateWidgetHanlder pHandler, object pValue)
        {
            AnnotationWidget widget = pField.Widget;
            if (widget != null)
                pHandler(widget, pValue);

            if (pField.Kids != null)
            {
                foreach (AcroFormField childField in pField.Kids)
                {
                    ProcessTraverseWidget(childField, pHandler, pValue);
                }
            }
        }
        /// <summary>
        /// hidden - Partly supports Setting 
        /// </summary>
        /// <param name="hidden"></param>
        public void SetHidden(bool hidden)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                // Not sure why but Acrobat let's you do this illegal operation which ends
                // up creating a hidden field given the rules described below. For that reason
                // we allow it here w/o error.
                ProcessTraverseWidget(m_oField, ProcessSetHidden, hidden);
            }
            else
            {
                // With permission the normal path runs, so appearances are rebuilt for each
                // widget.
                ProcessUpdateWidget(m_oField, ProcessSetHidden, hidden);
            }
        }
        private void ProcessSetHidden(AnnotationWidget pWidget, object pValue)
        {
            pWidget.HiddenFlag = (bool)pValue;
        }

        /// <summary>
        /// lineWidth - Supported
        /// </summary>
        /// <returns></returns>
        public int GetLineWidth()
        {
            // The border width is truncated to an integer, so 1.5 reads as 1.
            AnnotationWidget pWidget = ProcessGetWidget(m_oField);
            return (int)pWidget.BorderWidth;
        }
        /// <summary>
        /// lineWidth - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetLineWidth(int val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Zero is allowed; only negative widths are rejected.
            if (val < 0)
                throw new JSError(JSErrorEnum.WrongParam);

            ProcessUpdateWidget(m_oField, ProcessSetLineWidth, val);
        }
        private void ProcessSetLineWidth(AnnotationWidget pWidget, object pValue)
        {
            int val = (int)pValue;
            pWidget.BorderWidth = val;
        }

        /// <summary>
        /// name - Supported
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            // Returns the fully qualified name.
            return m_oField.NameFull;
        }

        /// <summary>
        /// page - Supported
        /// </summary>
        /// <returns></returns>
        public object GetPage()
        {
            // Returns one page number when the field resolves to exactly one terminal field,
            // otherwise an array of distinct page indexes in first-seen order; a terminal field
            // without a widget counts as page -1.
            List<AcroFormField> terminalFields = new List<AcroFormField>();
            BuildTerminalChildren(m_oField, terminalFields);
            // A single terminal field produces a native number rather than a one-element array.
            if (terminalFields.Count == 1)
            {
                int ret = terminalFields[0].Widget != null ? terminalFields[0].Widget.Page.Index : -1;
                return m_oJSDoc.Document.JavaScriptContext.CreateNativeNumber(ret);
            }
            else
            {
                List<int> pageList = new List<int>();
                foreach (AcroFormField terminalField in terminalFields)
                {
                    int pageIndex = terminalField.Widget != null ? terminalField.Widget.Page.Index : -1;
                    // Duplicates are dropped, so three widgets on pages 0, 2 and 0 give [0, 2]; no
                    // terminal fields give an empty array.
                    if (!pageList.Contains(pageIndex))
                    {
                        pageList.Add(pageIndex);
                    }
                }

                JSArray pageIndexArray = m_oJSDoc.Document.JavaScriptContext.CreateArrayWrapper();
                foreach (int pageIndex in pageList)
                {
                    pageIndexArray.Push(pageIndex);
                }
                return pageIndexArray.ScriptObject;
            }
        }

        /// <summary>
        /// print - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetPrint()
        {
            AnnotationWidget pWidget = ProcessGetWidget(m_oField);
            if (pWidget == null)
                throw new JSError(JSErrorEnum.WrongField);

            return pWidget.Print;
        }
        /// <summary>
        /// print - Supported
        /// </summary>
        /// <param name="print"></param>
        public void SetPrint(bool print)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            ProcessUpdateWidget(m_oField, ProcessSetPrint, print);
        }
        private void ProcessSetPrint(AnnotationWidget pWidget, object pValue)
        {
            pWidget.Print = (bool)pValue;
        }

        /// <summary>
        /// readonly - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetReadonly()
        {
            // Read from the field itself.
            return m_oField.ReadOnly;
        }
        /// <summary>
        /// readonly - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetReadonly(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Set on the field and every descendant.
            ProcessUpdateField(m_oField, ProcessSetReadonly, val);
        }
        private void ProcessSetReadonly(AcroFormField pField, object pValue)
        {
            bool val = (bool)pValue;
            pField.ReadOnly = val;
        }

        // Converts a rect from PDF Space to User Space
        private static BBRectangleF ConvertToUserSpaceRect(Page pPage, BBRectangleF pPDFRect)
        {
			// Maps a widget rectangle into page user space relative to the crop box; for rotation
			// 0 with rect left 100, top 200, right 150, height 20 and crop left 10, top 0 the
			// result is FromLTRB(90, 220, 140, 200).
			BBRectangleF cropBox = pPage.CropBox;
            BBRectangleF userRect = pPDFRect;
            // Rotations are reduced with %, so 450 takes the 90 case, while any value left outside
            // the four cases uses the rotation 0 formula.
            switch (pPage.Rotate % 360)
            {
                case 0:
                default:
                    userRect = BBRectangleF.FromLTRB(
                        userRect.Left - cropBox.Left,
                        userRect.Top - cropBox.Top + userRect.Height,
                        userRect.Right - cropBox.Left,
                        userRect.Top - cropBox.Top);
                    break;
                case 90:
                    userRect = BBRectangleF.FromLTRB(userRect.Bottom - cropBox.Top - userRect.Height,
                        -userRect.Right + cropBox.Right + userRect.Width,
                        userRect.Top - cropBox.Top + userRect.Height,
                        -userRect.Right + cropBox.Right);
                    break;
                case 180:
                    userRect = BBRectangleF.FromLTRB(
                        -userRect.Right + cropBox.Right,
                        cropBox.Height + cropBox.Top - userRect.Top,
                        -userRect.Right + cropBox.Right + userRect.Width,
                        cropBox.Height + cropBox.Top - userRect.Bottom);
                    break;
                case 270:
                    userRect = BBRectangleF.FromLTRB(
                        cropBox.Height + cropBox.Top - userRect.Bottom,
                        userRect.Right - cropBox.Right + cropBox.Width,
                        cropBox.Height + cropBox.Top - userRect.Top,
                        userRect.Left - cropBox.Left);
                    break;
            }
            return userRect;
        }
        /// <summary>
        /// rect - Supported
        /// </summary>
        /// <returns></returns>
        private ScriptObject GetRect()
        {
            // Uses the first widget and its page for the conversion.
            AnnotationWidget widget = ProcessGetWidget(m_oField);
            BBRectangleF pdfRect = widget.Rect;
            BBRectangleF userRect = ConvertToUserSpaceRect(widget.Page, pdfRect);

            // The script array is ordered left, top, right, bottom.
            return m_oJSDoc.Document.JavaScriptContext.CreateArrayWrapper(new System.Object[]
                {
                userRect.Left, 
                userRect.Top,
                userRect.Right,
                userRect.Bottom
            }).ScriptObject;
        }

        // Converts a rectangle from User Space to PDF Space.
        private static BBRectangleF ConvertFromUserSpaceRect(Page page, BBRectangleF rect)
        {
            // Inverse mapping used by SetRect, producing an origin, width and height that may be
            // negative; for rotation 0 with rect left 90, top 200, height 20 and crop left 10, top
            // 0 it yields origin (100, 220), width unchanged and height -20.
            BBRectangleF cropBox = page.CropBox;
            switch (page.Rotate % 360)
            {
                case 0:
                default:
                    rect = new BBRectangleF(
                        rect.Left + cropBox.Left,
                        rect.Top + cropBox.Top + rect.Height,
                        rect.Width,
                        -rect.Height);
                    break;
                case 90:
                    rect = new BBRectangleF(
                        cropBox.Right - rect.Bottom + rect.Height,
                        cropBox.Top + rect.Left,
                        -rect.Height,
                        rect.Width);
                    break;
                case 180:
                    rect = new BBRectangleF(
                        cropBox.Right - rect.Right,
                        cropBox.Bottom - rect.Top,
                        rect.Width,
                        -rect.Height);
                    break;
                case 270:
                    rect = new BBRectangleF(
                        cropBox.Left + rect.Bottom,
                        cropBox.Bottom - rect.Right,
                        -rect.Height,
                        rect.Width);
                    break;
            }
            return rect;
        }

        // Converts an array of doubles into a BBRect.
        private BBRectangleF? ArrayToRectangle(IList<double> rBox)
        {
            // Only an exactly four-entry list becomes a rectangle; any other length yields null.
            if (rBox == null || rBox.Count != 4)
                return null;

            return BBRectangleF.FromLTRB((float)rBox[0], (float)rBox[1], (float)rBox[2], (float)rBox[3]);
        }

        /// <summary>
        /// rect - Supported
        /// </summary>
        /// <param name="so"></param>
        private void SetRect(ScriptObject so)
        {
            // Converts a four-number script array from user space to PDF space and applies it to
            // every widget in the subtree.
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            if (!m_oJSDoc.Document.JavaScriptContext.IsArray(so))
                throw new JSError(JSErrorEnum.WrongType);

            JSArray rect = new JSArray(so);
            List<double> rRect = Enumerable.Range(0, rect.Length).Select(i => Convert.ToDouble(rect[i])).ToList();
            BBRectangleF? rUserRect = ArrayToRectangle(rRect);

            if (rUserRect == null)
                throw new JSError(JSErrorEnum.WrongType);

            // Nothing happens when the field itself has no widget, even if its kids have widgets.
            if (m_oField.Widget != null)
            {
                rUserRect = ConvertFromUserSpaceRect(m_oField.Widget.Page, rUserRect.Value);
                // The rectangle converted for this widget's page is applied to every widget of the
                // field, so all widgets receive the same rectangle.
                ProcessUpdateWidget(m_oField, ProcessSetRect, rUserRect);
            }
        }
        private void ProcessSetRect(AnnotationWidget pWidget, object pValue)
        {
            pWidget.RectangleF = (BBRectangleF)pValue;
        }

        /// <summary>
        /// required - Supported
        /// </summary>
        /// <returns></returns>
        public bool GetRequired()
        {
            // Read from the field itself.
            return m_oField.Required;
        }
        /// <summary>
        /// required - Supported
        /// </summary>
        /// <param name="val"></param>
        public void SetRequired(bool val)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Set on the field and every descendant.
            ProcessUpdateField(m_oField, ProcessSetRequired, val);
        }
        private void ProcessSetRequired(AcroFormField pField, object pValue)
        {
            bool val = (bool)pValue;
            pField.Required = val;
        }

        private int GetRotation()
        {
            // Reads the first widget's orientation.
            return ProcessGetWidget(m_oField).Orientation;
        }

        private void SetRotation(int orientation)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // The value is stored as given on every widget; no restriction to multiples of 90 is
            // made here.
            ProcessUpdateWidget(m_oField, ProcessSetRotation, orientation);
        }
        private void ProcessSetRotation(AnnotationWidget pWidget, object pValue)
        {
            int orientation = (int)pValue;
            pWidget.Orientation = orientation;
        }

        /// <summary>
        /// strokeColor - Supported
        /// </summary>
        /// <returns></returns>
        public ScriptObject GetStrokeColor()
        {
            // The first widget's border color is converted into a script color array.
            AnnotationWidget widget = ProcessGetWidget(m_oField);
            BBColor col = widget.BorderColor;
            JSColor jsColor = m_oJSDoc.Document.JavaScriptContext.CreateColor(col);
            return jsColor.ScriptObject;
        }
        /// <summary>
        /// strokeColor - Supported
        /// </summary>
        /// <param name="so"></param>
        public void SetStrokeColor(ScriptObject so)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Parsed once and applied to every widget.
            BBColor col = AJavaScriptContext.ParseColor(so);

            ProcessUpdateWidget(m_oField, ProcessSetStrokeColor, col);
        }
        private void ProcessSetStrokeColor(AnnotationWidget pWidget, object pValue)
        {
            BBColor col = (BBColor)pValue;
            pWidget.BorderColor = col;
        }

        /// <summary>
        /// submitName - Supported; Submit isn't supported so currently this only sets the name field
        /// </summary>
        /// <returns></returns>
        public string GetSubmitName()
        {
            // Returns the field's mapping name.
            return m_oField.NameMapping;
        }
        /// <summary>
        /// submitName - Supported; Submit isn't supported so currently this only sets the name field
        /// </summary>
        /// <param name="text"></param>
        public void SetSubmitName(string text)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Only the field itself is edited and rebuilt; kids are not visited.
            m_oJSDoc.StartTransaction();
            m_oField.Edit();
            m_oField.NameMapping = text;
            m_oField.Rebuild();
        }

        /// <summary>
        /// textColor - Supported
        /// </summary>
        /// <returns></returns>
        public ScriptObject GetTextColor()
        {
            // The first widget's text color is converted into a script color array.
            AnnotationWidget widget = ProcessGetWidget(m_oField);
            BBColor col = widget.TextColor;
            JSColor jsColor = m_oJSDoc.Document.JavaScriptContext.CreateColor(col);
            return jsColor.ScriptObject;
        }
        /// <summary>
        /// textColor - Supported
        /// </summary>
        /// <param name="so"></param>
        public void SetTextColor(ScriptObject so)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            BBColor col = AJavaScriptContext.ParseColor(so);

            // Parsed once and applied to every widget.
            ProcessUpdateWidget(m_oField, ProcessSetTextColor, col);
        }
        private void ProcessSetTextColor(AnnotationWidget pWidget, object pValue)
        {
            BBColor col = (BBColor)pValue;
            pWidget.SetTextColor(col, true);
        }

        /// <summary>
        /// textFont - Supported
        /// </summary>
        /// <returns></returns>
        public string GetTextFont()
        {
            // Reports the standard font name of the first widget, taken directly or through the
            // standard font an embedded font is matched to; anything else throws
            // NotSupportedFieldType.
            AnnotationWidget pWidget = ProcessGetWidget(m_oField);
            StandardFontItem stdFont = pWidget.FontItem as StandardFontItem;
            if (stdFont == null)
            {
                PDFFontItem fontItem = pWidget.FontItem as PDFFontItem;
                if (fontItem != null)
                    stdFont = fontItem.PDFFont.MatchingFontItem as StandardFontItem;
            }

            if (stdFont != null)
            {
                string fontname;
                switch (stdFont.Standard14Enu)
                {
                    case Standard14.Standard14Enu.Times:
                        fontname = "Times-Roman";
                        break;
                    case Standard14.Standard14Enu.TimesBold:
                        fontname = "Times-Bold";
                        break;
                    case Standard14.Standard14Enu.TimesOblique:
                        fontname = "Times-Italic";
                        break;
                    case Standard14.Standard14Enu.TimesBoldOblique:
                        fontname = "Times-BoldItalic";
                        break;
                    case Standard14.Standard14Enu.Helvetica:
                    // Helvetica and any unlisted standard font both read as "Helvetica".
                    default:
                        fontname = "Helvetica";
                        break;
                    case Standard14.Standard14Enu.HelveticaBold:
                        fontname = "Helvetica-Bold";
                        break;
                    case Standard14.Standard14Enu.HelveticaOblique:
                        fontname = "Helvetica-Oblique";
                        break;
                    case Standard14.Standard14Enu.HelveticaBoldOblique:
                        fontname = "Helvetica-BoldOblique";
                        break;
                    case Standard14.Standard14Enu.Courier:
                        fontname = "Courier";
                        break;
                    case Standard14.Standard14Enu.CourierBold:
                        fontname = "Courier-Bold";
                        break;
                    case Standard14.Standard14Enu.CourierOblique:
                        fontname = "Courier-Oblique";
                        break;
                    case Standard14.Standard14Enu.CourierBoldOblique:
                        fontname = "Courier-BoldOblique";
                        break;
                    case Standard14.Standard14Enu.Symbol:
                        fontname = "Symbol";
                        break;
                    case Standard14.Standard14Enu.Zapfdingbats:
                        fontname = "ZapfDingbats";
                        break;
                }
                return fontname;
            }
            else
            {
                throw new JSError(JSErrorEnum.NotSupportedFieldType);
            }
        }
        /// <summary>
        /// textFont - Supported
        /// </summary>
        /// <param name="font"></param>
        public void SetTextFont(string font)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // None marks that no standard font was chosen, which skips the standard-font update at
            // the end.
            Standard14.Standard14Enu fontEnum = Standard14.Standard14Enu.None;
            switch (font)
            {
                case "Times-Roman": fontEnum = Standard14.Standard14Enu.Times; break;
                case "Times-Bold": fontEnum = Standard14.Standard14Enu.TimesBold; break;
                case "Times-Italic": fontEnum = Standard14.Standard14Enu.TimesOblique; break;
                case "Times-BoldItalic": fontEnum = Standard14.Standard14Enu.TimesBoldOblique; break;
                case "Helvetica": fontEnum = Standard14.Standard14Enu.Helvetica; break;
                case "Helvetica-Bold": fontEnum = Standard14.Standard14Enu.HelveticaBold; break;
                case "Helvetica-Oblique": fontEnum = Standard14.Standard14Enu.HelveticaOblique; break;
                case "Helvetica-BoldOblique": fontEnum = Standard14.Standard14Enu.HelveticaBoldOblique; break;
                case "Courier": fontEnum = Standard14.Standard14Enu.Courier; break;
                case "Courier-Bold": fontEnum = Standard14.Standard14Enu.CourierBold; break;
                case "Courier-Oblique": fontEnum = Standard14.Standard14Enu.CourierOblique; break;
                case "Courier-BoldOblique": fontEnum = Standard14.Standard14Enu.CourierBoldOblique; break;
                case "Symbol": fontEnum = Standard14.Standard14Enu.Symbol; break;
                case "ZapfDingbats": fontEnum = Standard14.Standard14Enu.Zapfdingbats; break;

                default:
                    bool bold, italic, isExact;
                    // Names outside the fourteen standard ones are looked up in the font cache
                    // with normal style and weight.
                    AFontItem fontItem = PDFFactory.Worker.GetFontCache().MatchFont(null, "normal", "normal", font, out bold, out italic, out isExact);

                    if (fontItem != null)
                    {
                        // A cache match is applied directly; fontEnum stays None, so the final
                        // update does not run a second time.
                        ProcessUpdateWidget(m_oField, ProcessSetTextFont, fontItem);
                        break;
                    }

                    // An unknown name with no cache match falls back to Helvetica instead of
                    // failing.
                    fontEnum = Standard14.Standard14Enu.Helvetica;
                    break;
            }

            if (fontEnum != Standard14.Standard14Enu.None)
            {
                ProcessUpdateWidget(m_oField, ProcessSetTextFont, fontEnum);
            }
        }
        private void ProcessSetTextFont(AnnotationWidget pWidget, object pValue)
        {
            // Accepts either a standard font value, resolved through the font cache per widget, or
            // a ready font item.
            if (pValue is Standard14.Standard14Enu)
            {
                pWidget.FontItem = PDFFactory.Worker.GetFontCache().FindStandard((Standard14.Standard14Enu)pValue);
            }
            else if (pValue is AFontItem)
            {
                pWidget.FontItem = (AFontItem)pValue;
            }
        }

        /// <summary>
        /// textSize - Supported
        /// </summary>
        /// <returns></returns>
        public double GetTextSize()
        {
            // Same value as the textSize property getter: the first widget's raw font size.
            AnnotationWidget pWidget = ProcessGetWidget(m_oField);
            return pWidget.FontSizeRaw;
        }
        /// <summary>
        /// textSize - Supported
        /// </summary>
        /// <param name="d"></param>
        public void SetTextSize(double d)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Narrowed to float because the widget handler unboxes a float.
            float f = (float)d;
            ProcessUpdateWidget(m_oField, ProcessSetTextSize, f);
        }

        /// <summary>
        /// type - Supported
        /// </summary>
        /// <returns></returns>
        public string GetType()
        {
            // The check box test comes first so radio buttons and check boxes get their own names
            // before the general button test; types not listed return null.
            string pResult = null;

            if (m_oField is AcroFormFieldButtonCheckBox)
            {
                if ((m_oField as AcroFormFieldButtonCheckBox).Radio)
                    pResult = "radiobutton";
                else
                    pResult = "checkbox";
            }

            else if (m_oField is AcroFormFieldButton)
                pResult = "button";

            else if (m_oField is AcroFormFieldChoiceComboBox)
                pResult = "combobox";

            else if (m_oField is AcroFormFieldChoiceListBox)
                pResult = "listbox";

            else if (m_oField is AcroFormFieldSignature)
                pResult = "signature";

            else if (m_oField is AcroFormFieldText)
                pResult = "text";

            return pResult;
        }

        /// <summary>
        /// userName - Supported
        /// </summary>
        /// <returns></returns>
        public string GetUserName()
        {
            // Returns the field's alternate name.
            return m_oField.NameAlternate;
        }
        /// <summary>
        /// userName - Supported
        /// </summary>
        /// <param name="text"></param>
        public void SetUserName(string text)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Only the field itself is edited and rebuilt.
            m_oJSDoc.StartTransaction();
            m_oField.Edit();
            m_oField.NameAlternate = text;
            m_oField.Rebuild();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Registers the delegate under its script name, taking the parameter list by reflection;
        /// requiredParamCount tells the host how many leading arguments a call must supply.
        /// </summary>
        private void BuildMethod(Delegate method, string name, int requiredParamCount)
        {
            AddExtensionMethod(name, method, method.Method.GetParameters(), requiredParamCount);
        }
        /// <summary>
        /// Pushbutton, text field, getArray, deleteItemAt, setFocus and setAction methods are
        /// registered for every field type; choice, check box and signature methods only for
        /// matching fields.
        /// </summary>
        private void BuildMethods()
        {
            #region PushButton Specific
            // Built from XFA
            BuildMethod((Func<System.Int32, string>)ButtonGetCaption, "buttonGetCaption", 0);
            // Only the caption is required; the face defaults to 0.
            BuildMethod((Action<string, int>)ButtonSetCaption, "buttonSetCaption", 1);
            BuildMethod((Func<System.Int32, JSIcon>)ButtonGetIcon, "buttonGetIcon", 0);
            BuildMethod((Action<JSIcon, int>)ButtonSetIcon, "buttonSetIcon", 1);
            // Both arguments are optional, so a call with none opens a file selection dialog.
            BuildMethod((Func<string, int, int>)ButtonImportIcon, "buttonImportIcon", 0);
            #endregion

            #region TextField Specific
            // Registered for every field; non-text fields fail inside the method with NotNow.
            BuildMethod((Action)BrowseForFileToSubmit, "browseForFileToSubmit", 0);
            #endregion

            #region Common
            // Built from XFA
            BuildMethod((Func<Object>)getArray, "getArray", 0);
            #endregion

            #region ComboBox & ListBox Specific
            if (m_oField is AcroFormFieldChoice)
            {
                // Built from XFA
                BuildMethod((Action)ClearItems, "clearItems", 0);
                BuildMethod((Func<System.Int32, bool, string>)GetItemAt, "getItemAt", 1);
                BuildMethod((Action<string, string, int>)InsertItemAt, "insertItemAt", 1); // Have to anticipate int to be .0s
                BuildMethod((Action<IList<object>>)SetItems, "setItems", 1);
            }
            #endregion

            // Registered for every field type. On a field that is not a choice field,
            // ProcessGetField returns null as AcroFormFieldChoice, so the call raises
            // NotSupportedFieldType.
            BuildMethod((Action<System.Int32>)DeleteItemAt, "deleteItemAt", 0);

            #region CheckBox & RadioButton Specific
            if (m_oField is AcroFormFieldButtonCheckBox)
            {
                // Built from XFA
                BuildMethod((Action<System.Int32, bool>)CheckThisBox, "checkThisBox", 1);
                BuildMethod((Action<System.Int32, bool>)DefaultIsChecked, "defaultIsChecked", 1);
                BuildMethod((Func<System.Int32, bool>)IsBoxChecked, "isBoxChecked", 1);
                BuildMethod((Func<System.Int32, bool>)IsDefaultChecked, "isDefaultChecked", 1);
            }
            #endregion

            #region Signature Field Specific
            if (m_oField is AcroFormFieldSignature)
            {
                BuildMethod((Func<ScriptObject>)GetLock, "getLock", 0);
                BuildMethod((Func<object, bool>)SetLock, "setLock", 1);
            }
            #endregion

            #region Misc
            // Takes no arguments.
            BuildMethod((Action)SetFocus, "setFocus", 0);
            #endregion

            // Both the trigger name and the script text are required.
            BuildMethod((Action<string, string>)SetAction, "setAction", 2);
        }

        #region PushButton Specific
        /// <summary>
        /// JavaScript method buttonGetCaption
        /// </summary>
        /// <param name="nFace"></param>
        /// <returns></returns>
        public string ButtonGetCaption(System.Int32 nFace = 0)
        {
            // Face 1 gives the down caption, 2 the rollover caption, and 0 or any other number the
            // normal caption; a field without widgets throws WrongField.
            AnnotationWidget pWidget = ProcessGetWidget(m_oField);
            if (pWidget == null)
                throw new JSError(JSErrorEnum.WrongField);

            string caption;
            switch (nFace)
            {
                case 0:
                default: caption = pWidget.CaptionNormal; break;
                case 1: caption = pWidget.CaptionDown; break;
                case 2: caption = pWidget.CaptionRollover; break;
            }

            // A missing caption is returned as "".
            return caption != null ? caption : "";
        }
        /// <summary>
        /// JavaScript method buttonSetCaption
        /// </summary>
        /// <param name="cCaption"></param>
        /// <param name="nFace"></param>
        public void ButtonSetCaption(string cCaption, System.Int32 nFace = 0)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Caption and face travel together as one array because the widget handler takes a
            // single value.
            System.Object[] val = new System.Object[] { cCaption, nFace };

            ProcessUpdateWidget(m_oField, ProcessButtonSetCaption, val);
        }
        private void ProcessButtonSetCaption(AnnotationWidget pWidget, object pValue)
        {
            System.Object[] vals = (pValue as object[]);
            string caption = (vals[0] as string);

            // Unknown face numbers write the normal caption, mirroring the getter.
            switch ((int)vals[1])
            {
                case 0:
                default: pWidget.CaptionNormal = caption; break;
                case 1: pWidget.CaptionDown = caption; break;
                case 2: pWidget.CaptionRollover = caption; break;
            }
        }

        /// <summary>
        /// JavaScript method buttonGetIcon
        /// </summary>
        /// <param name="nFace"></param>
        /// <returns></returns>
        public JSIcon ButtonGetIcon(System.Int32 nFace = 0)
        {
            // Returns the cached wrapper for the face or wraps the first widget's icon form object
            // on first use; unknown faces and faces without an icon return null.
            AnnotationWidget pWidget = ProcessGetWidget(m_oField);
            if (pWidget == null)
                throw new JSError(JSErrorEnum.WrongField);


            JSIcon pIcon = null;
            switch (nFace)
            {
                case 0: // Normal
                    {
                        if (m_oIconNormal != null)
                        {
                            pIcon = m_oIconNormal;
                        }
                        else
                        {
                            FormObject pForm = pWidget.IconNormal;
                            if (pForm != null)
                            {
                                // A newly created wrapper is cached and also registered with the
                                // document, so later reads return the same object.
                                m_oIconNormal = new JSIcon(m_oJSDoc, pForm, null);
                                pIcon = m_oIconNormal;
                                m_oJSDoc.StoreFieldIcon(m_oIconNormal);
                            }
                        }
                        break;
                    }
                case 1: // Down
                    {
                        if (m_oIconDown != null)
                        {
                            pIcon = m_oIconDown;
                        }
                        else
                        {
                            FormObject pForm = pWidget.IconDown;
                            if (pForm != null)
                            {
                                m_oIconDown = new JSIcon(m_oJSDoc, pForm, null);
                                pIcon = m_oIconDown;
                                m_oJSDoc.StoreFieldIcon(m_oIconDown);
                            }
                        }
                        break;
                    }
                case 2: // Rollover
                    {
                        if (m_oIconRollover != null)
                        {
                            pIcon = m_oIconRollover;
                        }
                        else
                        {
                            FormObject pForm = pWidget.IconRollover;
                            if (pForm != null)
                            {
                                m_oIconRollover = new JSIcon(m_oJSDoc, pForm, null);
                                pIcon = m_oIconRollover;
                                m_oJSDoc.StoreFieldIcon(m_oIconRollover);
                            }
                        }
                        break;
                    }
            }

            // Unlike buttonGetCaption, a face outside 0 to 2 does not fall back to normal here.
            return pIcon;
        }
        /// <summary>
        /// JavaScript method buttonSetIcon
        /// </summary>
        /// <param name="oIcon"></param>
        /// <param name="nFace"></param>
        public void ButtonSetIcon(JSIcon oIcon, System.Int32 nFace = 0)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // The icon is registered with the document before the widgets are changed.
            m_oJSDoc.StoreFieldIcon(oIcon);
            // Icon and face are packed into one array for the widget handler.
            System.Object[] val = new System.Object[] { oIcon, nFace };

            ProcessUpdateWidget(m_oField, ProcessButtonSetIcon, val);
        }
        private void ProcessButtonSetIcon(AnnotationWidget pWidget, object pValue)
        {
            System.Object[] vals = (pValue as object[]);
            JSIcon pIcon = (vals[0] as JSIcon);

            switch ((int)vals[1])
            {
                case 0: // Normal
                default:
                    {
                        // Unknown faces set the normal icon; the cache is overwritten once per
                        // widget with the same icon.
                        m_oIconNormal = pIcon;
                        pWidget.SetIcon(m_oIconNormal.FormObject, Annotations.AnnotationWidget.AppearanceStreamEnu.Normal);
                        break;
                    }
                case 1: // Down
                    {
                        m_oIconDown = pIcon;
                        pWidget.SetIcon(m_oIconDown.FormObject, Annotations.AnnotationWidget.AppearanceStreamEnu.Down);
                        break;
                    }
                case 2: // Rollover
                    {
                        m_oIconRollover = pIcon;
                        pWidget.SetIcon(m_oIconRollover.FormObject, Annotations.AnnotationWidget.AppearanceStreamEnu.Rollover);
                        break;
                    }
            }
        }
        /// <summary>
        /// JavaScript method buttonImportIcon
        /// </summary>
        /// <param name="cPath"></param>
        /// <param name="nPage"></param>
        /// <returns></returns>
        public System.Int32 ButtonImportIcon(string cPath = null, System.Int32 nPage = 0)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // An explicit path requires a privileged context and must not be blank; without a path
            // the user picks a file.
            string sPath = null;
            if (cPath != null)
            {
                // I believe they call this in a trusted script to avoid jumping through the next if hoop
                if (!m_oField.Document.JavaScriptContext.HasPrivileges())
                {
                    throw new JSError(JSErrorEnum.NotPermitted);
                }

                if (String.IsNullOrWhiteSpace(cPath))
                    throw new JSError(JSErrorEnum.WrongType);

                sPath = cPath;
            }

            SetIconReturnEnu retVal = SetIconReturnEnu.Success;
            // Imports the file into the first widget's normal icon and records the outcome in
            // retVal for the return code below.
            HandlerString pHandler = delegate (string pFilename)
            {
                if (pFilename != null)
                {
                    AnnotationWidget pWidget = ProcessGetWidget(m_oField);

                    m_oJSDoc.StartTransaction();
                    pWidget.Edit();
                    FormObject pNormalXObject;
                    // The icon is built from the given page of the selected file.
                    retVal = AnnotationWidget.ImportIcon(m_oJSDoc.Document, pFilename, nPage, out pNormalXObject);
                    if (retVal == SetIconReturnEnu.Success)
                    {
                        // Seems like a good idea to reset these locally
                        m_oIconNormal = null;
                        // All cached icon wrappers are dropped, so the next buttonGetIcon call
                        // wraps the new icons.
                        m_oIconDown = null;
                        m_oIconRollover = null;

                        pWidget.SetIcon(pNormalXObject, Annotations.AnnotationWidget.AppearanceStreamEnu.Normal);

                        // If #3326 rears its head again we need to address this too, see issue number for more info
                        pWidget.SetIcon(null, Annotations.AnnotationWidget.AppearanceStreamEnu.Down);
                        // Down and rollover icons are cleared so only the imported normal icon
                        // remains.
                        pWidget.SetIcon(null, Annotations.AnnotationWidget.AppearanceStreamEnu.Rollover);
                    }

                    // The widget is rebuilt whether or not the import succeeded.
                    pWidget.Rebuild();
                }
            };

            if (sPath == null)    // Bring up a file dialog to select a image file.
            {
                string sSelection = m_oJSDoc.Document.Documents.DoSelectFile(Documents.SelectFileFilter.GraphicFiles);
                // A cancelled dialog returns 1 without touching the widget.
                if (!String.IsNullOrEmpty(sSelection))
                    sPath = sSelection;
                else
                    return 1;
            }

            // Since this should never be called from an external context nor can we defer this, just invoke it directly
            // subsequently anything after we check the return won't execute until we've imported the file.
            pHandler(sPath);

            // Return the result of the import
            switch (retVal)
            {
                // Maps the import outcome to script codes: 0 for success, -1 when the file cannot
                // be opened, -2 for a bad page and -3 for anything else.
                case SetIconReturnEnu.CouldNotOpenFile: return -1;
                case SetIconReturnEnu.InvalidPage: return -2;
                case SetIconReturnEnu.Success: return 0;
                default: return -3; // Unknown error
            }
        }
        #endregion

        /// <summary>
        /// JavaScript method checkThisBox
        /// </summary>
        /// <param name="nWidget"></param>
        /// <param name="bCheckIt"></param>
        public void CheckThisBox(System.Int32 nWidget, bool bCheckIt = true)
        {
            // Checks or unchecks the field, or the kid at index nWidget when the field has kids;
            // radio buttons can only be checked through this method.
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            AcroFormFieldButtonCheckBox box = m_oField as AcroFormFieldButtonCheckBox;
            // You can't uncheck a radio button with this API, but you can if you set value directly via property
            if (box.Radio && !bCheckIt)
            {
                // Unchecking a radio button is refused with NotNow.
                throw new JSError(JSErrorEnum.NotNow);
            }

            // For radio buttons to be numbered they must have kids which are the options
            if (box.Kids == null || box.Kids.Count == 0 && nWidget == 0)
            {
                // Without kids, the field itself is changed; an empty kid list also goes here, but
                // only for index 0.
                box.Checked = bCheckIt;
            }
            else
            {
                // Indexes must fall inside the kid list; an empty list with any index other than 0
                // therefore throws InvalidIndex.
                if (nWidget < 0 || nWidget >= box.Kids.Count)
                {
                    throw new JSError(JSErrorEnum.InvalidIndex);
                }

                // The kid is tested again for radio, so a radio kid cannot be unchecked either.
                box = box.Kids[nWidget] as AcroFormFieldButtonCheckBox;
                // You can't uncheck a radio button with this API, but you can if you set value directly via property
                if (box.Radio && !bCheckIt)
                {
                    throw new JSError(JSErrorEnum.NotNow);
                }

                box.Checked = bCheckIt;
            }
        }

        /// <summary>
        /// JavaScript method defaultIsChecked
        /// </summary>
        /// <param name="nWidget"></param>
        /// <param name="bIsDefaultChecked"></param>
        public void DefaultIsChecked(System.Int32 nWidget, bool bIsDefaultChecked = true)
        {
            // Sets the default checked state of the field or of the kid at nWidget, with the same
            // index rules as checkThisBox but no radio restriction.
            AcroFormFieldButtonCheckBox box = m_oField as AcroFormFieldButtonCheckBox;

            if (box.Kids == null || box.Kids.Count == 0 && nWidget == 0)
            {
                box.DefaultChecked = bIsDefaultChecked;
            }
            else
            {
                if (nWidget < 0 || nWidget >= box.Kids.Count)
                {
                    throw new JSError(JSErrorEnum.InvalidIndex);
                }

                box = box.Kids[nWidget] as AcroFormFieldButtonCheckBox;
                box.DefaultChecked = bIsDefaultChecked;
            }
        }

        /// <summary>
        /// JavaScript method clearItems
        /// </summary>
        public void ClearItems()
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            (ProcessGetField(m_oField) as AcroFormFieldChoice).ClearOptions();
        }

        /// <summary>
        /// JavaScript method deleteItemAt
        /// </summary>
        /// <param name="nIdx"></param>
        public void DeleteItemAt(System.Int32 nIdx = -1)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // A field that is not a choice field yields null here.
            AcroFormFieldChoice pField = ProcessGetField(m_oField) as AcroFormFieldChoice;
            if (pField == null)
                throw new JSError(JSErrorEnum.NotSupportedFieldType);
            // The default of -1 deletes the currently selected option.
            if (nIdx == -1)
            {
                nIdx = pField.SelectedIndex;
            }

            // Indexes outside the option list, including no current selection, throw InvalidIndex.
            if (nIdx >= 0 && nIdx < pField.Options.Count)
                pField.DeleteOption(nIdx);
            else
                throw new JSError(JSErrorEnum.InvalidIndex);
        }

        #region Text Field Specific
        /// <summary>
        /// JavaScript method BrowseForFileToSubmit
        /// </summary>
        public void BrowseForFileToSubmit()
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // Lets the user pick a file and stores its path as the text value, using the same
            // fixed style string as the value setter.
            AcroFormFieldText txtField = m_oField as AcroFormFieldText;

            if (txtField == null)   // Field is not a text field.
                throw new JSError(JSErrorEnum.NotNow);

            // The fileSelect property must be on, otherwise NotNow is thrown before any dialog.
            if (!txtField.FileSelect)   // File select property hasn't been enabled
                throw new JSError(JSErrorEnum.NotNow);

            string cPath = m_oJSDoc.Document.Documents.DoSelectFile(Documents.SelectFileFilter.AllFiles);
            // A cancelled dialog leaves the value unchanged.
            if (!String.IsNullOrEmpty(cPath))
            { // If we got a valid path from the file select dialog, set the value of this text field to the selected file path.
                txtField.SetValue(CommitKeyEnu.CommittedMouse, cPath, null, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000");
            }
        }
        #endregion

        #region ComboBox & ListBox Specific
        /// <summary>
        /// JavaScript method getItemAt
        /// </summary>
        /// <param name="nIdx"></param>
        /// <param name="bExportValue"></param>
        /// <returns></returns>
        public string GetItemAt(System.Int32 nIdx, bool bExportValue = true)
        {
            // Returns the export value or, with bExportValue false, the display label of the
            // option at nIdx; a missing string is returned as "".
            AcroFormFieldChoice pField = ProcessGetField(m_oField) as AcroFormFieldChoice;
            List<AcroFormFieldChoice.ChoiceOptionItem> options = pField.Options;

            if (nIdx >= 0 && nIdx < options.Count)
            {
                AcroFormFieldChoice.ChoiceOptionItem o = options[nIdx];
                string str;

                if (bExportValue)
                    str = o.Value;
                else
                    str = o.Option;

                if (str == null)
                    str = "";

                return str;
            }
            else
                throw new JSError(JSErrorEnum.InvalidIndex);
        }
        #endregion

        #region Signature Field Specific
        /// <summary>
        /// JavaScript method getLock
        /// </summary>
        /// <returns></returns>
        public ScriptObject GetLock()
        {
            AcroFormFieldSignature pSignature = m_oField as AcroFormFieldSignature;

            // Returns null when the signature field has no lock; otherwise a new lock object
            // holding the action and field list.
            if (pSignature.LockAction == LockActionEnum.None)
                return null;

            return new JSLock(m_oJSDoc, pSignature.LockAction, pSignature.LockFields).ToScriptObject();
        }
        #endregion

        #region ComboBox & ListBox Specific
        /// <summary>
        /// JavaScript method InsertItemAt
        /// </summary>
        /// <param name="cName"></param>
        /// <param name="cExport"></param>
        /// <param name="nIdx"></param>
        public void InsertItemAt(string cName, string cExport = null, System.Int32 nIdx = 0)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            // A missing display name throws UnknownProperty; a missing export value defaults to
            // the display name.
            if (cName == null) throw new JSError(JSErrorEnum.UnknownProperty);
            if (cExport == null) cExport = cName;

            AcroFormFieldChoice pField = ProcessGetField(m_oField) as AcroFormFieldChoice;
            // A negative index appends at the end of the list.
            if (nIdx < 0)
            {
                nIdx = pField.Options.Count;
            }

            // After a successful insert the new option becomes selected, with the field's own
            // widget edited and rebuilt.
            if (pField.AddOption(cName, cExport, nIdx))
            {
                m_oJSDoc.StartTransaction();
                pField.Widget.Edit();
                pField.SelectedIndex = nIdx;
                pField.Widget.Rebuild();
            }
        }
        #endregion

        #region CheckBox & RadioButton Specific
        /// <summary>
        /// JavaScript method isBoxChecked
        /// </summary>
        /// <param name="nWidget"></param>
        /// <returns></returns>
        public bool IsBoxChecked(System.Int32 nWidget)
        {
            // Returns the checked state of the field or the kid at nWidget, with the same index
            // rules as checkThisBox.
            AcroFormFieldButtonCheckBox box = m_oField as AcroFormFieldButtonCheckBox;
            if (box.Kids == null || box.Kids.Count == 0 && nWidget == 0)
            {
                return box.Checked;
            }
            else
            {
                if (nWidget < 0 || nWidget >= box.Kids.Count)
                {
                    throw new JSError(JSErrorEnum.InvalidIndex);
                }

                box = box.Kids[nWidget] as AcroFormFieldButtonCheckBox;
                return box.Checked;
            }
        }

        /// <summary>
        /// JavaScript method isDefaultChecked
        /// </summary>
        /// <param name="nWidget"></param>
        /// <returns></returns>
        public bool IsDefaultChecked(System.Int32 nWidget)
        {
            // Returns the default checked state of the field or the kid at nWidget, with the same
            // index rules as checkThisBox.
            AcroFormFieldButtonCheckBox box = m_oField as AcroFormFieldButtonCheckBox;

            if (box.Kids == null || box.Kids.Count == 0 && nWidget == 0)
            {
                return box.DefaultChecked;
            }
            else
            {
                if (nWidget < 0 || nWidget >= box.Kids.Count)
                {
                    throw new JSError(JSErrorEnum.InvalidIndex);
                }

                box = box.Kids[nWidget] as AcroFormFieldButtonCheckBox;
                return box.DefaultChecked;
            }
        }
        #endregion

        /// <summary>
        /// JavaScript method setFocus
        /// </summary>
        public void SetFocus()
        {
            // With delayed focus on, the field is only recorded in the shared static and focused
            // later elsewhere.
            if (DELAY_FOCUS)
            {
                DELAY_FOCUS_FIELD = m_oField; // Do this here so we delay even events that won't end up being handled
            }
            else
            {
                // Focus goes to the resolved field, so a field with one unnamed kid focuses that
                // kid.
                m_oJSDoc.Document.Documents.DoFormFieldDoFocus(ProcessGetField(m_oField));
            }
        }

        #region ComboBox & ListBox Specific
        /// <summary>
        /// JavaScript method setItems
        /// </summary>
        /// <param name="oArray"></param>
        public void SetItems(IList<object> oArray)
        {
            // Replaces all options of the choice field with the given items; an empty list throws
            // WrongType.
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            List<AcroFormFieldChoice.ChoiceOptionItem> items = new List<AcroFormFieldChoice.ChoiceOptionItem>();

            foreach (Object pItem in oArray)
            {
                string label = null;
                string key = null;

                // A two-element array gives a display label and an export value; arrays of any
                // other length or with a null entry throw WrongType.
                if (pItem is IList<object>)
                {
                    // A 2 element array is [ display, value ]
                    IList<object> itemArray = pItem as IList<object>;
                    if (itemArray.Count != 2)
                        throw new JSError(JSErrorEnum.WrongType);

                    Object pDisplay = itemArray[0];
                    Object pKey = itemArray[1];

                    if (pDisplay == null || pKey == null)
                        throw new JSError(JSErrorEnum.WrongType);

                    label = pDisplay.ToString();
                    key = pKey.ToString();
                }
                else // Otherwise there should be a string
                {
                    // Any other element becomes a label with no export value, so the number 5
                    // becomes the label "5".
                    label = pItem.ToString();
                }

                // The constructor takes the export value first and the label second.
                AcroFormFieldChoice.ChoiceOptionItem val = new AcroFormFieldChoice.ChoiceOptionItem(key, label);
                items.Add(val);
            }

            if (items.Count == 0)
                throw new JSError(JSErrorEnum.WrongType);

            (m_oField as AcroFormFieldChoice).SetOptions(items);
        }
        #endregion

        #region Signature Field Specific
        /// <summary>
        /// JavaScript method setLock
        /// </summary>
        /// <param name="oLock"></param>
        /// <returns></returns>
        public bool SetLock(System.Object oLock)
        {
            // Needs a privileged context and the fill-form permission; a field that is already
            // signed throws NotNow.
            if (!m_oField.Document.JavaScriptContext.HasPrivileges())
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            AcroFormFieldSignature pSignature = m_oField as AcroFormFieldSignature;

            // If we currently have a signature we cannot set a lock per spec
            if (pSignature.Signature != null)
                throw new JSError(JSErrorEnum.NotNow);

            LockActionEnum pAction;
            List<string> pFields = null;

            {
                ScriptObject scriptObj = oLock as ScriptObject;
                if (scriptObj != null)
                {

                    // A plain script object supplies its action string and fields array; fields
                    // that do not parse throw WrongType.
                    pAction = JSLock.parseActionEnum(scriptObj.GetProperty("action") as string);

                    if (!JSLock.TryParseFields(scriptObj.GetProperty("fields") as ScriptObject, out pFields))
                        throw new JSError(JSErrorEnum.WrongType);

                }
                else
                {
                    // An existing lock object is also accepted; any other value throws NotNow.
                    JSLock pJSLock = oLock as JSLock;
                    if (pJSLock != null)
                    {
                        pAction = pJSLock.LockAction;
                        pFields = pJSLock.LockFields;
                    }
                    else
                    {
                        throw new JSError(JSErrorEnum.NotNow);
                    }
                }
            }

            // If there's no fields property then the action must be All
            if (pAction != LockActionEnum.All && pFields == null)
                throw new JSError(JSErrorEnum.NotNow);
            else
            {
                // The lock action and field list are stored together, replacing the field's
                // previous lock.
                m_oJSDoc.StartTransaction();
                pSignature.Edit();
                pSignature.LockAction = pAction;
                pSignature.LockFields = pFields;
                pSignature.Rebuild();

                // Always returns true once the lock is stored.
                return true;
            }
        }
        #endregion

        /// <summary>
        /// JavaScript method SetAction
        /// </summary>
        /// <param name="cTrigger"></param>
        /// <param name="cScript"></param>
        public void SetAction(string cTrigger, string cScript)
        {
            // Attaches a new script action to one of the field's trigger slots, replacing any
            // action already there.
            if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            {
                throw new JSError(JSErrorEnum.NotPermitted);
            }

            m_oJSDoc.StartTransaction();
            // The widget is edited when present, otherwise the field itself, and the same object
            // is rebuilt at the end.
            if (m_oField.Widget != null) m_oField.Widget.Edit();
            else m_oField.Edit();


            ActionJavaScript action = new ActionJavaScript(m_oField.Document);
            action.EditJavaScriptCode(cScript);

            // Trigger names are matched case-insensitively, so "MouseUp" and "mouseup" are the
            // same; an unknown name returns without assigning the new action.
            switch (cTrigger.ToLower())
            {
                case "mouseup": m_oField.ActionFieldMouseUp = action; break;
                case "mousedown": m_oField.ActionFieldMouseDown = action; break;
                case "mouseenter": m_oField.ActionFieldMouseEnter = action; break;
                case "mouseexit": m_oField.ActionFieldMouseExit = action; break;
                case "onfocus": m_oField.ActionFieldOnFocus = action; break;
                case "onblur": m_oField.ActionFieldOnBlur = action; break;
                case "keystroke": m_oField.ActionFieldKeyStroke = action; break;
                case "validate": m_oField.ActionFieldValidate = action; break;
                case "calculate": m_oField.ActionFieldCalculate = action; break;
                case "format": m_oField.ActionFieldFormat = action; break;
                default: return;
            }

            if (m_oField.Widget != null) m_oField.Widget.Rebuild();
            else m_oField.Rebuild();
        }
        #endregion
    }
}
