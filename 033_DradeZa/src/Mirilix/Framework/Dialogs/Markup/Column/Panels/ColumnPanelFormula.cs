/*
 * Adds a formula expression box to the numeric column panel, with a drop-down that suggests column
 * names, constants and functions while the user types. LoadData converts a stored expression into
 * display form before showing it, then loads the numeric settings with m_bLoading set. SaveData
 * saves the numeric settings first, then parses the text, checks each variable against the column
 * list and stores the regenerated expression. Key and mouse handlers on the text box open, filter,
 * navigate and close the drop-down, and m_StartSelectionPosition records where the word being
 * completed begins, so an accepted suggestion replaces exactly that span. AutoCompleteForwarder
 * redirects mouse-wheel messages aimed at the text box to the drop-down's list.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Framework.Dialogs.Markup.Column.Panels.Formula;
using Mirilix.Util;
using Redline;
using DradeZa;

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
    public class ColumnPanelFormula : AColumnPanelNumeric
    {
        /// <summary>
        /// Column display names offered as suggestions and used in SaveData to validate the
        /// variables in the expression.
        /// </summary>
        private List<string> m_Columns;
        private FormulaAutoCompleteDropDown m_AutoComplete;
        /// <summary>
        /// Created in OnLoad; keeps the wheel-message filter registered until the form closes.
        /// </summary>
        private AutoCompleteForwarder m_Forwarder;
        /// <summary>
        /// Index in the text where the word under completion starts; set back to 0 whenever the
        /// drop-down is dismissed.
        /// </summary>
        private int m_StartSelectionPosition;

        /// <summary>
        /// ColumnPanelFormula
        /// </summary>
        public ColumnPanelFormula(List<string> pColumns)
        {
            // The base constructor has already created the numeric controls, so this
            // InitializeComponent only reapplies this class's resources to them and adds the
            // expression box.
            InitializeComponent();
            m_Columns = pColumns;
            // The drop-down is tied to the expression box; an item picked from its list comes back
            // through OnAutoCompleteSelection.
            m_AutoComplete = new FormulaAutoCompleteDropDown(m_TextBoxExpression);
            m_AutoComplete.SetItems(m_Columns, ExpressionEvaluator.Constants, ExpressionEvaluator.Functions);
            m_AutoComplete.AutoCompleteSelection += OnAutoCompleteSelection;

            m_StartSelectionPosition = 0;
        }

        //windows has a nasty habit of trying to steal focus from its owning main form.  
        //this forwards mouse wheel messages to the dropdown, see PreFilterMessage
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // FindForm needs the panel to be placed on a form, which holds by the time OnLoad
            // runs.
            Form vForm = FindForm();

            // The forwarder stays registered as an application message filter until this form
            // closes.
            m_Forwarder = new AutoCompleteForwarder(vForm, m_TextBoxExpression, m_AutoComplete.ListView);
            // Each move of the form resets the drop-down.
            vForm.Move += OnMove;
        }

        /// <summary>
        /// OnMove
        /// </summary>
        private void OnMove(object sender, EventArgs e)
        {
            //move autodropdown with form
            m_AutoComplete.Reset();
        }

        #region async panel sync
        public override void LoadData(Dictionary<string, string> pData)
        {
            try
            {
                // Stops format-change events raised inside base.LoadData from calling
                // RefreshDisplay early; the finally block clears the flag even if loading throws.
                this.m_bLoading = true;
                string vValue;
                if (pData.TryGetValue("Expression", out vValue))
                {
                    //use display names of columns for formula text box
                    try
                    {
                        // attempt to display friendlier column names in the.
                        // formula editor
                        ExpressionEvaluator vEvaluator = new ExpressionEvaluator();
                        // Parses the stored form and regenerates it with display names; if either
                        // step throws, the stored text is shown unchanged.
                        vEvaluator.Parse(vValue, false);
                        vValue = vEvaluator.GenerateExpression(true);
                    }
                    catch { }

                    m_TextBoxExpression.Text = vValue;
                }

                // Runs after the expression text is set; the flag is still true here, which only
                // affects OnFormatChanged.
                base.LoadData(pData);
            }
            finally
            {
                this.m_bLoading = false;
            }
        }

        public override bool SaveData(Dictionary<string, string> pData)
        {
            // Numeric settings are written to pData first, so a failure below still leaves those
            // keys updated while Expression keeps its previous value.
            bool vOk = base.SaveData(pData);
            if (!vOk)
            {
                return false;
            }

            string vExpression = m_TextBoxExpression.Text;
            try
            {
                ExpressionEvaluator vEvaluator = new ExpressionEvaluator();
                // Parses the display text, passing true where LoadData passes false; each variable
                // found must be one of the column names, and List.Contains compares them
                // case-sensitively.
                vEvaluator.Parse(vExpression, true);

                List<string> vVariables = vEvaluator.Variables;

                foreach (string vVariable in vVariables)
                {
                    if (!m_Columns.Contains(vVariable))
                    {
                        // actual columns use display names in this text box
                        Redline.Core.DoErrorMessage("Variable Undefined: " + vVariable);
                        return false;
                    }
                }

                // Converts back to the stored form, the counterpart of GenerateExpression(true) in
                // LoadData.
                vExpression = vEvaluator.GenerateExpression(false);
            }
            catch (Exception vError)
            {
                // Parse or generation errors are shown to the user and block saving.
                Redline.Core.DoErrorMessage(vError.Message);
                return false;
            }

            pData["Expression"] = vExpression;
            return true;
        }
        #endregion

        #region AutoComplete

        /// <summary>
        /// OnAutoCompleteKeyDown - Handles navigation and completion keys for autocompletion of formula columns and functions.
        /// </summary>
        private void OnAutoCompleteKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Back:
                    {
                        // Backspace on the first character of the word closes the drop-down: with
                        // the word starting at 4 and the caret at 5, the deleted character is the
                        // word's first. Otherwise the filter loses one character; the key is not
                        // suppressed, so the text box still deletes it.
                        if (m_TextBoxExpression.SelectionStart - 1 == m_StartSelectionPosition)
                        {
                            m_AutoComplete.Reset();
                            m_StartSelectionPosition = 0;
                        }
                        else
                        {
                            m_AutoComplete.SubtractChar();
                        }
                        break;
                    }
                case Keys.Return:
                    {
                        // Return is kept out of the text box and accepts the current suggestion;
                        // with no suggestion the insert call only closes the drop-down.
                        e.SuppressKeyPress = true;
                        this.AutoCompleteInsertTextIntoPosition(false, m_AutoComplete.AutoCompletedText);
                        break;
                    }
                case Keys.Space:
                    {
                        if (e.Modifiers.HasFlag(Keys.Control))
                        {
                            //ctrl+space for autofill suggestions
                            m_AutoComplete.Reset();
                            //find the closest column to us
                            int vPosition = m_TextBoxExpression.SelectionStart;
                            // Ctrl+Space finds the word around the caret, either a bracketed name
                            // or a plain term, and opens the drop-down filtered by it.
                            string vIntermittentColumn = string.Empty;
                            int vFirst = vPosition;
                            // At the end of the text the search starts from the last character.
                            if (vFirst >= m_TextBoxExpression.TextLength)
                                --vFirst;
                            int vLast = vPosition;
                            bool vIsColumned = false;

                            //check the closest bracket; a ']' before the caret closes an earlier name
                            for (; vFirst >= 0; --vFirst)
                            {
                                // Scans back for '['; a ']' before the caret means the caret is
                                // outside any bracketed name. For example, in "a+[Total Cost]*2"
                                // with the caret at 5, the scan stops at '[' at index 2.
                                char vBracket = m_TextBoxExpression.Text[vFirst];
                                if (vBracket == ']' && vFirst < vPosition)
                                    break;
                                if (vBracket == '[')
                                {
                                    vIsColumned = true;
                                    break;
                                }
                            }
                            if (vIsColumned)
                            {
                                vIsColumned = false;
                                while (vLast < m_TextBoxExpression.TextLength)
                                {
                                    // Scans forward for the closing ']', leaving vLast one past it
                                    // (14 in the example); an unclosed '[' falls back to the
                                    // plain-word search.
                                    char vBracket = m_TextBoxExpression.Text[vLast++];
                                    if (vBracket == ']')
                                    {
                                        vIsColumned = true;
                                        break;
                                    }
                                }
                            }

                            if (vIsColumned == false)
                            {
                                //if it is not a grouping symbol then find the closest egdes for the value to put in the text box
                                vFirst = vPosition;
                                vLast = vPosition;
                                // For a plain word, steps back off a separator right at the caret
                                // so that the word ending before it is found.
                                if (vFirst >= m_TextBoxExpression.TextLength)
                                    --vFirst;
                                else if (vFirst >= 0)
                                {
                                    char vFirstChar = m_TextBoxExpression.Text[vFirst];
                                    string vFirstString = new string(vFirstChar, 1);
                                    if (ExpressionEvaluator.Operators.Contains(vFirstString) || vFirstChar == ' ' || vFirstChar == '(')
                                        --vFirst;
                                }

                                // vFirst ends just after the nearest separator to the left, or at
                                // 0, and vLast stops at the next separator or parenthesis; in
                                // "x+abc*2" with the caret at 4 this gives 2 and 5, the word
                                // "abc".
                                for (; vFirst >= 0; --vFirst)
                                {
                                    char vFirstChar = m_TextBoxExpression.Text[vFirst];
                                    string vFirstString = new string(vFirstChar, 1);
                                    if (ExpressionEvaluator.Operators.Contains(vFirstString) || vFirstChar == ' ' || vFirstChar == '(') //it's a term seperator
                                    {
                                        ++vFirst; //move it forward back over
                                        break;
                                    }
                                }
                                if (vFirst < 0)
                                    vFirst = 0;

                                for (; vLast < m_TextBoxExpression.TextLength; ++vLast)
                                {
                                    char vLastChar = m_TextBoxExpression.Text[vLast];
                                    string vLastString = new string(vLastChar, 1);
                                    if (ExpressionEvaluator.Operators.Contains(vLastString) || vLastChar == ' ' || vLastChar == ')' || vLastChar == '(')
                                        break;
                                }
                            }

                            // Empty text gives vFirst 0 and vLast 0, so the drop-down opens with
                            // an empty filter.
                            if (vFirst <= vLast)
                            {
                                vIntermittentColumn = m_TextBoxExpression.Text.Substring(vFirst, vLast - vFirst);
                                // Strips the brackets, so "[Total Cost]" becomes "Total Cost".
                                if (vIsColumned)
                                    vIntermittentColumn = vIntermittentColumn.Substring(1, vIntermittentColumn.Length - 2);
                                m_StartSelectionPosition = vFirst;
                                // The caret moves to the word's end, so an accepted suggestion
                                // replaces the whole word from m_StartSelectionPosition.
                                m_TextBoxExpression.SelectionStart = vLast;
                                m_TextBoxExpression.SelectionLength = 0;
                                m_TextBoxExpression.SelectedText = string.Empty;
                                if (vFirst > 0 && vFirst >= m_TextBoxExpression.TextLength)
                                    --vFirst;
                                Point vPoint = m_TextBoxExpression.GetPositionFromCharIndex(vFirst);
                                m_AutoComplete.Initialize(vIntermittentColumn);
                                m_AutoComplete.Show(m_TextBoxExpression, new Point(vPoint.X, m_TextBoxExpression.Height));
                            }
                            // Ctrl+Space never reaches the text box, whether or not a word was
                            // found.
                            e.SuppressKeyPress = true;
                        }
                        else
                        {
                            // A plain space accepts a visible suggestion instead of being typed;
                            // otherwise the space is typed and KeyPress closes the drop-down
                            // because space is a separator.
                            if (m_AutoComplete.Visible && !string.IsNullOrEmpty(m_AutoComplete.AutoCompletedText))
                            {
                                e.SuppressKeyPress = true;
                                this.AutoCompleteInsertTextIntoPosition(true, m_AutoComplete.AutoCompletedText);
                            }
                        }

                        break;
                    }
                case Keys.OemCloseBrackets:
                    {
                        // The ']' key accepts the suggestion in place of typing the bracket; the
                        // insert adds brackets itself where the name needs them.
                        if (m_AutoComplete.Visible && !string.IsNullOrEmpty(m_AutoComplete.AutoCompletedText))
                        {
                            e.SuppressKeyPress = true;
                            this.AutoCompleteInsertTextIntoPosition(true, m_AutoComplete.AutoCompletedText);
                        }
                        break;
                    }
                case Keys.Escape:
                    {
                        // Escape is always swallowed, even when the drop-down is closed;
                        // PreviewKeyDown marks it as an input key so that it arrives here.
                        e.SuppressKeyPress = true;
                        if (m_AutoComplete.Visible)
                        {
                            m_AutoComplete.Reset();
                            m_StartSelectionPosition = 0;
                        }
                        break;
                    }
                case Keys.Prior: //Page Up on PgUp
                case Keys.Next: //Page Down for PgDwn
                case Keys.Home:
                case Keys.End:
                case Keys.Left:
                case Keys.Right:
                case Keys.Delete:
                    {
                        // These keys close the drop-down, and the keys themselves still reach the
                        // text box.
                        if (m_AutoComplete.Visible)
                        {
                            m_AutoComplete.Reset();
                            m_StartSelectionPosition = 0;
                        }
                        break;
                    }
                case Keys.Up:
                    {
                        if (m_AutoComplete.Visible)
                        {
                            e.SuppressKeyPress = true;
                            // Up and Down move through the suggestions instead of moving the caret
                            // while the drop-down is open.
                            m_AutoComplete.ForceUp();
                        }
                        break;
                    }
                case Keys.Down:
                    {
                        if (m_AutoComplete.Visible)
                        {
                            e.SuppressKeyPress = true;
                            m_AutoComplete.ForceDown();
                        }
                        break;
                    }
                default:

                    break;
            }
        }



        /// <summary>
        /// Run When we wish to place text in the Textbox.  
        /// </summary>
        private void AutoCompleteInsertTextIntoPosition(bool pItemInsert, string pText)
        {
            // Empty text inserts nothing, but the drop-down is still reset below.
            if (!string.IsNullOrEmpty(pText))
            {
                if (ExpressionEvaluator.VariableRequiresBrackets(pText))
                {
                    // Names flagged by VariableRequiresBrackets are inserted wrapped in brackets.
                    pText = "[" + pText + "]";
                }

                if (pItemInsert)
                {
                    // The span from m_StartSelectionPosition to the caret is what the user typed;
                    // when it already equals the suggestion ignoring case, a space is appended, so
                    // typed "abc" with suggestion "Abc" yields "Abc ".
                    string vExisting = m_TextBoxExpression.Text.Substring(m_StartSelectionPosition, m_TextBoxExpression.SelectionStart - m_StartSelectionPosition);
                    if (string.Compare(pText, vExisting, StringComparison.OrdinalIgnoreCase) == 0)
                        pText += " "; //add a space so the entry doesn't look the same with the closing brace
                }

                // Replaces the typed span by removing it and inserting at the same start; for
                // example, start 2 with the caret at 5 removes three characters.
                m_TextBoxExpression.Text = m_TextBoxExpression.Text.Remove(m_StartSelectionPosition, m_TextBoxExpression.SelectionStart - m_StartSelectionPosition);
                m_TextBoxExpression.Text = m_TextBoxExpression.Text.Insert(m_StartSelectionPosition, pText);
                //clear the selection and put the cursor at the end of the inserted text
                m_TextBoxExpression.SelectionStart = m_StartSelectionPosition + pText.Length;
                m_TextBoxExpression.SelectionLength = 0;
                m_TextBoxExpression.SelectedText = string.Empty;
            }
            // Every accept path ends with the drop-down reset and the start position cleared.
            m_AutoComplete.Reset();
            m_StartSelectionPosition = 0;
        }

        /// <summary>
        /// AutoCompleteKeyPress
        /// </summary>
        private void AutoCompleteKeyPress(object sender, KeyPressEventArgs e)
        {
            string vKeyChar = new string(e.KeyChar, 1);
            switch (vKeyChar)
            {
                // Backspace is handled in OnAutoCompleteKeyDown.
                case "\b": //backspace case
                    return;
            }

            //term separators end the suggestions
            if (vKeyChar == " " || vKeyChar == "(" || vKeyChar == ")" || ExpressionEvaluator.Operators.Contains(vKeyChar))
            {
                // Space, parentheses and operators end the current word.
                m_AutoComplete.Reset();
                m_StartSelectionPosition = 0;
                return;
            }

            if (m_AutoComplete.Visible)
            {
                // While the drop-down is open, each typed character narrows the filter.
                m_AutoComplete.AppendChar(vKeyChar);
            }
            else
            {
                // KeyPress runs before the character is inserted, so the caret index is where the
                // new word will start.
                m_StartSelectionPosition = m_TextBoxExpression.SelectionStart;

                bool vShownPermitted = (m_StartSelectionPosition == 0); //very beginning key press, take immediately, beginning.
                // Opens only at the very start of the text, or at the end of the text right after
                // a space, '(' or operator; typing between existing characters elsewhere does not
                // open it.
                if (!vShownPermitted && m_StartSelectionPosition >= m_TextBoxExpression.TextLength)
                {
                    string vPreviousChar = new string(m_TextBoxExpression.Text[m_StartSelectionPosition - 1], 1);
                    switch (vPreviousChar)
                    {
                        case " ":
                        case "(":
                            vShownPermitted = true;
                            break;
                        default:
                            vShownPermitted = ExpressionEvaluator.Operators.Contains(vPreviousChar);
                            break;
                    }
                }

                // A digit never starts a suggestion, so numeric literals type normally.
                if (Char.IsDigit(e.KeyChar))
                    vShownPermitted = false;

                if (vShownPermitted)
                {
                    int vPosition = m_StartSelectionPosition;
                    // At the end of the text, the previous character's position is used to place
                    // the drop-down.
                    if (vPosition > 0 && vPosition >= m_TextBoxExpression.TextLength)
                        --vPosition;
                    Point vPoint = m_TextBoxExpression.GetPositionFromCharIndex(vPosition);
                    m_AutoComplete.Initialize(vKeyChar);
                    m_AutoComplete.Show(m_TextBoxExpression, new Point(vPoint.X, m_TextBoxExpression.Height));
                }
            }
        }


        /// <summary>
        /// AutoCompleteExpressionPreviewKeyDown
        /// </summary>
        private void AutoCompleteExpressionPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                case Keys.Escape:
                    {
                        // Marks Return and Escape as input keys so that KeyDown receives them
                        // instead of the dialog handling them.
                        e.IsInputKey = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// AutoCompleteExpressionMouseDown
        /// </summary>
        private void AutoCompleteExpressionMouseDown(object sender, MouseEventArgs e)
        {
            m_AutoComplete.Reset();
            m_StartSelectionPosition = 0;
        }

        /// <summary>
        /// AutoCompleteExpressionLeave
        /// </summary>
        private void AutoCompleteExpressionLeave(object sender, EventArgs e)
        {
            // Leaving the box resets the drop-down but keeps m_StartSelectionPosition; KeyPress or
            // Ctrl+Space sets it again before the drop-down next opens.
            m_AutoComplete.Reset();
        }

        /// <summary>
        /// OnAutoCompleteSelection
        /// </summary>
        private void OnAutoCompleteSelection(string pSelection)
        {
            // A pick from the list replaces the typed span as-is, without the appended-space
            // check.
            AutoCompleteInsertTextIntoPosition(false, pSelection);
        }

        /// <summary>
        /// AutoCompleteForwarder - Messages are sent to the form window instead of the dropdown, so we
        /// must intercept the message and then forward it to the correct
        /// window so the dropdown responds.
        /// </summary>
        private class AutoCompleteForwarder : System.Windows.Forms.NativeWindow, System.Windows.Forms.IMessageFilter
        {
            private const int WM_MOUSEWHEEL = 0x020A;

            private Form m_Form;
            private Control m_Source;
            private Control m_Destination;

            public AutoCompleteForwarder(Form pForm, Control pSource, Control pDestination)
            {
                m_Form = pForm;
                m_Source = pSource;
                m_Destination = pDestination;
                // Attaches to the list view's window handle so that WndProc below delivers
                // messages to that control.
                this.AssignHandle(pDestination.Handle);
                // Sees each message in the application's message loop until the form closes.
                Application.AddMessageFilter(this);
                m_Form.FormClosed += OnFormClosed;
            }

            private void OnFormClosed(object sender, FormClosedEventArgs e)
            {
                Application.RemoveMessageFilter(this);
            }

            #region IMessageFilter Members
            public bool PreFilterMessage(ref Message m)
            {
                // Only wheel messages addressed to the text box are redirected, whether or not the
                // drop-down is visible; returning true stops normal dispatch, so the text box
                // never sees them.
                if (m.HWnd == m_Source.Handle &&
                    m.Msg == WM_MOUSEWHEEL)
                {
                    m.HWnd = m_Destination.Handle;
                    this.WndProc(ref m);
                    return true;
                }
                else
                    return false;
            }
            #endregion
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnPanelFormula));
            this.m_TextBoxExpression = new System.Windows.Forms.TextBox();
            this.m_LabelExpression = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // comboBoxFormat
            // 
            resources.ApplyResources(this.comboBoxFormat, "comboBoxFormat");
            // 
            // comboBoxDecimalPlaces
            // 
            resources.ApplyResources(this.comboBoxDecimalPlaces, "comboBoxDecimalPlaces");
            // 
            // comboBoxCurrencySymbol
            // 
            resources.ApplyResources(this.comboBoxCurrencySymbol, "comboBoxCurrencySymbol");
            // 
            // labelFormat
            // 
            resources.ApplyResources(this.labelFormat, "labelFormat");
            // 
            // labelDecimalPlaces
            // 
            resources.ApplyResources(this.labelDecimalPlaces, "labelDecimalPlaces");
            // 
            // labelCurrencySymbol
            // 
            resources.ApplyResources(this.labelCurrencySymbol, "labelCurrencySymbol");
            // 
            // checkBoxIncludeInTotals
            // 
            resources.ApplyResources(this.checkBoxIncludeInTotals, "checkBoxIncludeInTotals");
            // 
            // textBoxExpression
            // 
            resources.ApplyResources(this.m_TextBoxExpression, "textBoxExpression");
            this.m_TextBoxExpression.Name = "textBoxExpression";
            this.m_TextBoxExpression.KeyDown += OnAutoCompleteKeyDown;
            this.m_TextBoxExpression.KeyPress += AutoCompleteKeyPress;
            this.m_TextBoxExpression.Leave += AutoCompleteExpressionLeave;
            this.m_TextBoxExpression.MouseDown += AutoCompleteExpressionMouseDown;
            this.m_TextBoxExpression.PreviewKeyDown += AutoCompleteExpressionPreviewKeyDown;
            // 
            // labelExpression
            // 
            resources.ApplyResources(this.m_LabelExpression, "labelExpression");
            this.m_LabelExpression.Name = "labelExpression";
            // 
            // ColumnPanelFormula
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_LabelExpression);
            this.Controls.Add(this.m_TextBoxExpression);
            this.Name = "ColumnPanelFormula";
            this.Controls.SetChildIndex(this.labelFormat, 0);
            this.Controls.SetChildIndex(this.labelDecimalPlaces, 0);
            this.Controls.SetChildIndex(this.labelCurrencySymbol, 0);
            this.Controls.SetChildIndex(this.checkBoxIncludeInTotals, 0);
            this.Controls.SetChildIndex(this.comboBoxFormat, 0);
            this.Controls.SetChildIndex(this.comboBoxDecimalPlaces, 0);
            this.Controls.SetChildIndex(this.comboBoxCurrencySymbol, 0);
            this.Controls.SetChildIndex(this.m_TextBoxExpression, 0);
            this.Controls.SetChildIndex(this.m_LabelExpression, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox m_TextBoxExpression;
        private System.Windows.Forms.Label m_LabelExpression;
    }
}
