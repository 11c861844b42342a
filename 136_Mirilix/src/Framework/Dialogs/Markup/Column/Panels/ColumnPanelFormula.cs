namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	using DradeZa;
	using DradeZa.Columns;
	using DradeZa.Util;
	using Mirilix.Properties;

	/// <summary>
	/// The column panel class for the "Formula" column type.
	/// Adds the ability to create/edit a column that can have access to the expression evaluator.
	/// </summary>
	/// <seealso cref="Mirilix.Framework.Dialogs.Markup.Column.Panels.AColumnPanelNumeric" />
	public partial class ColumnPanelFormula : AColumnPanelNumeric
	{
		/// <summary>
		/// The column names that may be used as variables.
		/// </summary>
		private List<string> m_variables;

		/// <summary>
		/// The auto-complete drop down for the expression text box.
		/// </summary>
		private Formula.FormulaAutoCompleteDropDown m_autoComplete;

		/// <summary>
		/// Forwards messages from the text box to the auto-complete list.
		/// </summary>
		private AutoCompleteForwarder m_forwarder;

		/// <summary>
		/// The index in the text box where the auto-completed text starts.
		/// </summary>
		private int m_startIndexToReplace;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnPanelFormula" /> class.
		/// </summary>
		/// <param name="pColumns">The columns from the context.</param>
		public ColumnPanelFormula(List<string> pColumns)
			: base()
		{
			InitializeComponent();

			m_variables = pColumns;

			m_autoComplete = new Formula.FormulaAutoCompleteDropDown(textBoxExpression);
			// The drop-down offers column names, evaluator constants and evaluator functions. The
			// column names given here are the same list that SaveData checks variables against.
			m_autoComplete.SetItems(m_variables, ExpressionEvaluator.Constants, ExpressionEvaluator.Functions);
			m_autoComplete.AutoCompleteSelection += this.OnAutoCompleteSelection;

			m_startIndexToReplace = 0;
		}

		/// <summary>
		/// The forwarder and the Move handler are attached here, not in the constructor, because
		/// FindForm returns the host form only after the panel has been placed on it.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			var parentForm = this.FindForm();

			// need to forward the following events to the listview so that we can interact with the listview and form at the same time
			m_forwarder = new AutoCompleteForwarder(parentForm, textBoxExpression, m_autoComplete.ListView);
			
			// if we move the form, we want to reset the auto-complete box
			parentForm.Move += FormMovedForwarder;
		}

		private void FormMovedForwarder(object sender, EventArgs e)
		{
			// Moving the form closes the drop-down, because its position was taken from the text
			// box at the time it was shown.
			m_autoComplete.Reset();
		}

		/// <summary>
		/// Loads the data into the column panel for editing from the values in the dictionary for all of the possible keys. 
		/// </summary>
		/// <param name="pData">The dictionary containing the current column data.</param>
		public override void LoadData(Dictionary<string, string> pData)
		{
			try
			{
				// The flag stays set while base.LoadData changes the format combo box, so
				// FormatChanged does nothing until the finally block clears it, even if loading
				// throws.
				m_bLoading = true;
				string expression;
				if (pData.TryGetValue("Expression", out expression))
				{
					// convert unknown variables to None instead of currency
					try
					{
						// The stored expression is parsed without strict checks and regenerated in
						// its display form. If parsing fails, the raw stored text is shown
						// unchanged.
						ExpressionEvaluator ee = new ExpressionEvaluator();
						ee.Parse(expression, false);
						expression = ee.GenerateExpression(true);
					}
					catch { }
					textBoxExpression.Text = expression;
				}
                
                // This runs after the expression is set, while m_bLoading is still true.
                base.LoadData(pData);
			}
			finally
			{
				m_bLoading = false;
			}
		}

		/// <summary>
		/// Saves the data from the column panel back into the given dictionary of key/value pairs.
		/// </summary>
		/// <param name="pData">The dictionary to hold the key/value pairs associated with this tabstop.</param>
		/// <returns>True if the data was valid and saved; otherwise false.</returns>
		public override bool SaveData(Dictionary<string, string> pData)
		{
			// The numeric settings are written before the expression is validated, so a failed
			// formula still leaves Format, Precision and Totals in pData but not "Expression".
			bool saved = base.SaveData(pData);
			if (!saved) { return false; }
			string expression = textBoxExpression.Text;

			// validate the expression
			ExpressionEvaluator ee;
			List<string> usedVariables;
			try
			{
				ee = new ExpressionEvaluator();
				ee.Parse(expression, true);
				usedVariables = ee.Variables;
				foreach (string used in usedVariables)
				{
					// Every variable that the expression uses must be a known column name. The
					// first unknown one stops the save with an error.
					if (!m_variables.Contains(used))
					{
						Redline.Core.DoErrorMessage("Variable Undefined: " + used);
						return false;
					}
				}
				// The expression is stored in the form generated with false, while LoadData shows
				// it in the form generated with true.
				expression = ee.GenerateExpression(false);
			}
			catch (Exception e)
			{
				Redline.Core.DoErrorMessage(e.Message);
				return false;
			}

			pData["Expression"] = expression;
			return true;
		}

		/// <summary>
		/// Handles the event when a key is pressed while in the textbox.
		/// </summary>
		/// <param name="sender">The parent object.</param>
		/// <param name="e">The arguments for the event.</param>
		private void OnTextKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Space:
					if (e.Modifiers.HasFlag(Keys.Control))
					{
						m_autoComplete.Reset();

						// Ctrl+Space looks for the word around the caret. If the caret is inside
						// [..], the word is the whole bracketed name. Otherwise the word ends at
						// operators, spaces or parentheses.
						int pos = this.textBoxExpression.SelectionStart;
						string str = string.Empty;

						int i = pos;

						// if we're at the end of the text box, subtract by 1 so that we have a char to grab
						if (i >= this.textBoxExpression.TextLength)
						{
							// Stepping back one character from the end keeps Text[i] in range.
							i--;
						}

						// keep track of an end index if we find out we're inside the brackets
						int endI = pos;
						bool insideBrackets = false;
						// traverse backwards to see if we're inside brackets
						while (i >= 0)
						{
							// The backward scan stops at '['. A ']' before the caret ends the scan,
							// because the caret then lies after a closed bracketed name.
							char c = this.textBoxExpression.Text[i];

							if (c == ']' && i < pos)
							{
								break;
							}
							
							if (c == '[')
							{
								insideBrackets = true;
								break;				
							}

							i--;
						}
						if (insideBrackets)
						{
							// if we found an open bracket, go forwards and find the close bracket
							insideBrackets = false;
							while (endI < textBoxExpression.TextLength)
							{
								char c = textBoxExpression.Text[endI];
								endI++;

								if (c == ']')
								{
									insideBrackets = true;
									break;
								}
							}
						}

						// if we're not inside brackets, we need to find the bounds of our word
						if (!insideBrackets)
						{
							// When no closing ']' is found, the bracketed search is dropped and
							// the plain word bounds are used.
							i = pos;
							endI = pos;

							// if we're at the end of the text box, subtract by 1 so that we have a char to grab
							if (i >= this.textBoxExpression.TextLength)
							{
								i--;
							}
							else
							{
								// get the char: test if the char is an operator or a space
								char c = this.textBoxExpression.Text[i];
								string cs = new string(c, 1);
								// If the caret sits on a separator, the backward search starts one
								// character to its left so that the word just before it is picked
								// up.
								if (ExpressionEvaluator.Operators.Contains(cs) || c == ' ' || c == '(')
								{
									// if it is, subtract by 1
									i--;
								}
							}

							// go backwards until we find a left "border" of the word
							while (i >= 0)
							{
								char c = this.textBoxExpression.Text[i];
								string cs = new string(c, 1);

								// test if the char is an operator or a space
								if (ExpressionEvaluator.Operators.Contains(cs) || c == ' ' || c == '(')
								{
									// if it is, then we found the border, add 1 to get the next character
									i++;
									break;
								}

								// if it isn't, subtrac by 1 and keep going
								i--;
							}

							// in case we weren't able to find any borders, set i to 0 (the very first char)
							if (i < 0)
							{
								i = 0;
							}

							// now go forwards until we find a right "border" of the word
							while (endI < this.textBoxExpression.TextLength)
							{
								char c = this.textBoxExpression.Text[endI];
								string cs = new string(c, 1);

								// test if the char is an operator, a space, or an end/start bracket
								if (ExpressionEvaluator.Operators.Contains(cs) || c == ' ' || c == ')' || c == '(')
								{
									// if it is, don't add 1
									break;
								}

								// if it isn't, add 1 and keep going
								endI++;
							}
						}

						// make sure our bounds are valid
						if (i <= endI)
						{
							// get our words that were bounded by the operators/spaces/end and start brackets
							str = this.textBoxExpression.Text.Substring(i, endI - i);

							// if we were inside brackets, remove the brackets from our word
							if (insideBrackets)
							{
								// Removing the first and last characters drops the '[' and ']' so
								// that only the column name is used to filter the list.
								str = str.Substring(1, str.Length - 2);
							}

							m_startIndexToReplace = i;
							// The caret moves to the end of the word so that ReplaceWord removes
							// the range from m_startIndexToReplace to the caret.
							this.textBoxExpression.SelectionStart = endI;
							this.textBoxExpression.SelectionLength = 0;
							this.textBoxExpression.SelectedText = string.Empty;

							// make sure the starting index is valid
							if (i > 0 && i >= this.textBoxExpression.TextLength)
							{
								// GetPositionFromCharIndex gives no position past the last
								// character, so the last character is used instead.
								i--;
							}

							Point p = this.textBoxExpression.GetPositionFromCharIndex(i);
							m_autoComplete.Initialize(str);
							m_autoComplete.Show(this.textBoxExpression, new Point(p.X, this.textBoxExpression.Height));
						}

						// The key press is suppressed so that no space is inserted into the
						// expression.
						e.SuppressKeyPress = true;
					}
					else if (m_autoComplete.Visible && !String.IsNullOrEmpty(m_autoComplete.AutoCompletedText))
					{
						// we want complete
						e.SuppressKeyPress = true;
						// Space accepts the current suggestion. A trailing space is added only
						// when the typed text already matches it exactly.
						ReplaceWord(true, m_autoComplete.AutoCompletedText);
					}
					break;
				case Keys.OemCloseBrackets:
					if (m_autoComplete.Visible && !String.IsNullOrEmpty(m_autoComplete.AutoCompletedText))
					{
						// we want complete
						e.SuppressKeyPress = true;
						ReplaceWord(true, m_autoComplete.AutoCompletedText);
					}
					break;
				case Keys.Escape:
					e.SuppressKeyPress = true;
					if (m_autoComplete.Visible)
					{
						m_autoComplete.Reset();
						m_startIndexToReplace = 0;
					}
					break;
				case Keys.Home:
				case Keys.Next:
				case Keys.Prior:
				case Keys.Left:
				case Keys.Right:
				case Keys.Delete:
				case Keys.End:
					if (m_autoComplete.Visible)
					{
						m_autoComplete.Reset();
						m_startIndexToReplace = 0;
					}
					break;
				case Keys.Up:
					if (m_autoComplete.Visible)
					{
						e.SuppressKeyPress = true;
						m_autoComplete.ForceUp();
					}
					break;
				case Keys.Down:
					if (m_autoComplete.Visible)
					{
						e.SuppressKeyPress = true;
						m_autoComplete.ForceDown();
					}
					break;
				case Keys.Back:
					// if we're backspacing past our starting point, immediately reset the autocomplete so that we don't need to forward the message later on
					if ((this.textBoxExpression.SelectionStart - 1) == m_startIndexToReplace)
					{
						m_autoComplete.Reset();
						m_startIndexToReplace = 0;
					}
					else
					{
						m_autoComplete.SubtractChar();
					}
					break;
				case Keys.Return:
					e.SuppressKeyPress = true;
					// Enter always replaces the word and never adds a trailing space. With no
					// suggestion, it only resets the drop-down.
					ReplaceWord(false, m_autoComplete.AutoCompletedText);
					break;
			}
		}

		/// <summary>
		/// Replaces a partially typed in word with the specified string.  Handles adding brackets if needed.
		/// </summary>
		/// <param name="doAdd">if set to <c>true</c> [do add].</param>
		/// <param name="str">The string to be added.</param>
		private void ReplaceWord(bool doAdd, string str)
		{
			// if our string isn't null or empty, add it to our textbox in the relevant part of the text
			if (!String.IsNullOrEmpty(str))
			{
				// this is to add brackets if needed (if our column name has spaces, etc.)
				if (ExpressionEvaluator.VariableRequiresBrackets(str))
				{
					str = "[" + str + "]";	
				}
				
				// if we want to add a space at the end of the auto complete string
				// determined by whether we are triggereing the replace using enter or ']'
				if (doAdd)
				{
					// furthermore, only add if the string is an exact match
					string replaced = this.textBoxExpression.Text.Substring(m_startIndexToReplace, this.textBoxExpression.SelectionStart - m_startIndexToReplace);
					if (String.Compare(str, replaced, StringComparison.OrdinalIgnoreCase) == 0)
					{
						str += " ";
					}
				}

				// Setting Text twice replaces the range between m_startIndexToReplace and the
				// caret with str, then places the caret after the inserted text.
				this.textBoxExpression.Text = this.textBoxExpression.Text.Remove(m_startIndexToReplace, this.textBoxExpression.SelectionStart - m_startIndexToReplace);
				this.textBoxExpression.Text = this.textBoxExpression.Text.Insert(m_startIndexToReplace, str);
				this.textBoxExpression.SelectionStart = m_startIndexToReplace + str.Length;
				this.textBoxExpression.SelectionLength = 0;
				this.textBoxExpression.SelectedText = String.Empty;
			}
			m_autoComplete.Reset();
			m_startIndexToReplace = 0;
		}




		/// <summary>
		/// Handles the event when a key is pressed while in the textbox.
		/// </summary>
		/// <param name="sender">The parent object.</param>
		/// <param name="e">The arguments for the event.</param>
		private void OnTextKeyPress(object sender, KeyPressEventArgs e)
		{
			string key = new string(e.KeyChar, 1);

			switch (key)
			{
				// Backspace is already handled in OnTextKeyDown.
				case "\b":
					// if we detect backspace, ignore and just return (we no longer need to add)
					return;
				case " ":
				case ")":
				case "(":
					m_autoComplete.Reset();
					m_startIndexToReplace = 0;
					return;
			}

			if (ExpressionEvaluator.Operators.Contains(key))
			{
				m_autoComplete.Reset();
				m_startIndexToReplace = 0;
			}
			else if (m_autoComplete.Visible)
			{
				m_autoComplete.AppendChar(key);
			}
			else
			{
				m_startIndexToReplace = this.textBoxExpression.SelectionStart;

				// if we're at 0 or our selection is after a space, then we want to initialize it and display it
				bool doit = m_startIndexToReplace == 0;
				// The drop-down opens automatically only at the start of the text, or when typing
				// at the end after a space, '(' or an operator. Typing inside existing text never
				// opens it.
				if (!doit && m_startIndexToReplace >= this.textBoxExpression.TextLength)
				{
					string s = new string(this.textBoxExpression.Text[m_startIndexToReplace - 1], 1);
					switch (s)
					{
						case " ":
						case "(":
							doit = true;
							break;
						default:
							doit = ExpressionEvaluator.Operators.Contains(s);
							break;
					}
				}

				// A digit begins a number, not a name, so no suggestions are shown.
				if (Char.IsDigit(e.KeyChar))
				{
					doit = false;
				}

				if (doit)
				{
					int startI = m_startIndexToReplace;
					if (startI > 0 && startI >= this.textBoxExpression.TextLength)
					{
						startI--;
					}
					Point p = this.textBoxExpression.GetPositionFromCharIndex(startI);
					m_autoComplete.Initialize(key);
					m_autoComplete.Show(this.textBoxExpression, new Point(p.X, this.textBoxExpression.Height));
				}
			}
		}

		/// <summary>
		/// Handles the <see cref="E:PreviewKeyDown" /> event.
		/// </summary>
		/// <param name="sender">The parent object.</param>
		/// <param name="e">The <see cref="PreviewKeyDownEventArgs"/> instance containing the event data.</param>
		private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
				case Keys.Escape:
					// Marking Return and Escape as input keys lets OnTextKeyDown handle them
					// before the form can use them to accept or cancel the dialog.
					e.IsInputKey = true;
					break;
			}
		}

		/// <summary>
		/// Handles the <see cref="E:MouseDown" /> event for the textbox.  Reset the autocomplete if we click away.
		/// </summary>
		/// <param name="sender">The object.</param>
		/// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
		private void OnTextboxMouseDown(object sender, MouseEventArgs e)
		{
			m_autoComplete.Reset();
			m_startIndexToReplace = 0;
		}

		/// <summary>
		/// Handles the <see cref="E:Leave" /> event for the textbox.  Reset the autocomplete if we click away.
		/// </summary>
		/// <param name="sender">The object.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnTextboxLeave(object sender, EventArgs e)
		{
			m_autoComplete.Reset();
		}

		/// <summary>
		/// Handles the event when autocomplete selects an item.
		/// </summary>
		/// <param name="pString">The string that was selected.</param>
		private void OnAutoCompleteSelection(string pString)
		{
			ReplaceWord(false, pString);
		}


		/// <summary>
		/// Clean up any resources being used. 
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();

			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A forwarder for the auto-complete window; needed so that the user can continue to edit the text box while the autocomplete is visible.
		/// </summary>
		private class AutoCompleteForwarder : NativeWindow, IMessageFilter
		{
			/// <summary>
			/// The form that hosts the panel.
			/// </summary>
			private Form m_form;

			/// <summary>
			/// The control whose messages are forwarded.
			/// </summary>
			private Control m_src;

			/// <summary>
			/// The control that receives the forwarded messages.
			/// </summary>
			private Control m_dest;

			/// <summary>
			/// Initializes a new instance of the <see cref="AutoCompleteForwarder"/> class.
			/// </summary>
			/// <param name="pForm">The current form (the MarkupDialog).</param>
			/// <param name="pSource">The source control.</param>
			/// <param name="pDestination">The destination control.</param>
			public AutoCompleteForwarder(Form pForm, Control pSource, Control pDestination)
			{
				m_form = pForm;
				m_src = pSource;
				m_dest = pDestination;
				// The forwarder takes over the list view's window handle, so this.WndProc delivers
				// the forwarded messages to the list view.
				AssignHandle(pDestination.Handle);
				Application.AddMessageFilter(this);
				m_form.FormClosed += this.OnMarkupDialogClose;
			}

			/// <summary>
			/// Handles the closing of the markup dialog box.
			/// </summary>
			/// <param name="sender">The sender.</param>
			/// <param name="e">The <see cref="FormClosedEventArgs"/> instance containing the event data.</param>
			private void OnMarkupDialogClose(object sender, FormClosedEventArgs e)
			{
				// remove the filter to prevent memory leaks
				Application.RemoveMessageFilter(this);
			}

			/// <summary>
			/// See IMessageFilter.PreFilterMessage
			/// </summary>
			/// <param name="m">The Windows Message to be processed</param>
			/// <returns>True if the implementing class has filtered the message.</returns>
			public bool PreFilterMessage(ref Message m)
			{
				const int WM_MOUSEWHEEL = 522;

				// Mouse wheel messages sent to the text box are redirected to the list view, so
				// the list scrolls while the caret stays in the text box. Returning true stops the
				// text box from handling them as well.
				if (m.HWnd == m_src.Handle && m.Msg == WM_MOUSEWHEEL) 
				{
					m.HWnd = m_dest.Handle;
					this.WndProc(ref m);
					return true;
				}
				return false;
			}
		}
	}
}
