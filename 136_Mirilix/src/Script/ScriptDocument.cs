using Mirilix.Framework.Dialogs;
using Mirilix.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DradeZa;

namespace Mirilix.Script
{
	public class ScriptDocument : PrintDocument
	{
		//---Vars
		private string _fileName;
		private ScriptEditBox _textBox;
		private Form _form;
		private OpenFileDialog _openFileDialog;
		private SaveFileDialog _saveFileDialog;
		private int _printIndex;
		public event Handler OnTextChange;

		#region --- Public Methods ---

		/// <summary>
		/// ScriptDocument constructor
		/// </summary>
		/// <param name="pFileName">The file name of the document you wish to create/open.</param>
		/// <param name="pScriptEditBox">The edit box control that will be the Text of the document</param>
		public ScriptDocument(string pFileName, ScriptEditBox pScriptEditBox)
		{
			_fileName = pFileName;
			DefaultPageSettings.Margins = new Margins(50, 50, 75, 75);
			_textBox = pScriptEditBox;
			_textBox.ResetDirty();
			_form = _textBox.FindForm();
			_openFileDialog = new OpenFileDialog();
			_openFileDialog.DefaultExt = "txt";
			_openFileDialog.Filter = "Script files|*.bci|Script text files|*.txt|All files|*.*";
			_openFileDialog.Title = "Open Script File";
			_saveFileDialog = new SaveFileDialog();
			_saveFileDialog.DefaultExt = "txt";
			_saveFileDialog.Filter = "Script files|*.bci|Script text files|*.txt|All files|*.*";
			_saveFileDialog.Title = "Save Script File";
			_textBox.TextChanged += pTextBox_EventHandler;
			_textBox.SelectionChanged += pTextBox_EventHandler;

            // This runs inside the constructor, before any caller could have subscribed, so the
            // handler list is normally empty at this point.
            var handler = OnTextChange;
            if (handler != null)
            {
                handler();
            }
		}

		/// <summary>
		/// Gets the file name of the document.
		/// </summary>
		public string FileName { get { return _fileName; } }

		/// <summary>
		/// Determines if the Script Text has changed since last save
		/// </summary>
		public bool IsDirty { get { return _textBox.IsDirty; } }

		/// <summary>
		/// Sets/Gets the document Text.
		/// </summary>
		public new string Text
		{
			set { _textBox.Text = value; }
			get { return _textBox.Text; }

		}

		/// <summary>
		/// Gets the Selected line number
		/// </summary>
		public int SelectionLine
		{
			// The line number is converted from zero-based to one-based for display.
			get { return _textBox.GetLineFromCharIndex(_textBox.SelectionStart) + 1; }
		}

		/// <summary>
		/// Gets the Selected column
		/// </summary>
		public int SelectionColumn
		{
			// The column is one-based. The first character on a line is column 1.
			get { return (_textBox.SelectionStart - _textBox.GetFirstCharIndexOfCurrentLine() + 1); }
		}

		/// <summary>
		/// Returns true if document has selected text that can be copied
		/// </summary>
		public bool CanCopy
		{
			get { return !String.IsNullOrEmpty(_textBox.SelectedText); }
		}

		/// <summary>
		/// Returns true if document text is available for paste
		/// </summary>
		public bool CanPaste
		{
			get { return Clipboard.ContainsText(); }
		}

		/// <summary>
		/// Opens a new document
		/// </summary>
		/// <param name="pFileName">The file name you wish the new document to be</param>
		/// <returns>True if New succeeded, False it it did not</returns>
		public bool NewFile(string pFileName)
		{
			try
			{
				_textBox.Text = String.Empty;
				_fileName = pFileName;
				_textBox.ResetDirty();
				_textBox.ResetUndoRedo();

				var handler = OnTextChange;
				if (handler != null)
				{
					handler();
				}
			}
			catch (Exception ex)
			{
				var mb = new DialogMessage(DialogMessage.DialogMessageEnum.Err, ex.Message);
				mb.ShowDialog(_form);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Opens an existing document
		/// </summary>
		/// <param name="pPrompt">If True, present FileDialog, else open document with the file name passed to the constructor.
		/// If opening with a file name passed to the constructor, and that file does not exist, document will be empty.</param>
		/// <returns>True if Open succeeded, False it it did not</returns>
		public bool OpenFile(bool pPrompt)
		{
			try
			{
				//---Prompt for the file to open
				if (pPrompt)
				{
					if (_openFileDialog.ShowDialog(_form) == DialogResult.OK)
					{
						string fileName = _openFileDialog.FileName;
						using (var sr = new StreamReader(fileName, Encoding.UTF8))
						{
							_textBox.Text = sr.ReadToEnd();
						}
						// The caret is moved to the start so a newly loaded file opens at its
						// first line.
						_textBox.SelectionStart = 0;
						_fileName = fileName;
						_textBox.ResetDirty();
						_textBox.ResetUndoRedo();

						var handler = OnTextChange;
						if (handler != null)
						{
							handler();
						}
					}
				}

				//---Open the file passed to the constructor
				else
				{
					// A constructor file name that does not exist gives an empty document rather
					// than an error. The dirty state and undo history are still reset.
					if (File.Exists(_fileName))
					{
						using (var sr = new StreamReader(_fileName, Encoding.UTF8))
						{
							_textBox.Text = sr.ReadToEnd();
							_textBox.SelectionStart = 0;
						}
					}
					else
						_textBox.Text = String.Empty;

					_textBox.ResetDirty();
					_textBox.ResetUndoRedo();

					var handler = OnTextChange;
					if (handler != null)
					{
						handler();
					}
				}

			}
			catch (Exception ex)
			{
				var mb = new DialogMessage(DialogMessage.DialogMessageEnum.Err, ex.Message);
				mb.ShowDialog(_form);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Saves the current document
		/// </summary>
		/// <param name="pForceSaveAs">If True, display a SaveFileDialog; 
		/// If False and a file name exists (via constructor), save the file with no user interaction</param>
		/// <returns>True if Save succeeded, False if it did not or was canceled</returns>
		public bool SaveFile(bool pForceSaveAs)
		{
			try
			{
				// A save with no existing file on disk always goes through the dialog, even when
				// pForceSaveAs is false. Cancelling the dialog returns false and writes nothing.
				if (!File.Exists(_fileName) || pForceSaveAs)
				{
					_saveFileDialog.FileName = _fileName;
					if (_saveFileDialog.ShowDialog(_form) == DialogResult.OK)
						_fileName = _saveFileDialog.FileName;
					else
						return false;
				}

				// The file is overwritten (not appended) as UTF-8. The dirty flag is cleared only
				// after the write succeeds, so a failed save leaves the document still marked as
				// changed.
				using (var sw = new StreamWriter(_fileName, false, Encoding.UTF8))
				{
					sw.Write(_textBox.Text);
				}
				_textBox.ResetDirty();

				var handler = OnTextChange;
				if (handler != null)
				{
					handler();
				}
			}
			catch (Exception ex)
			{
				DialogMessage mb = new DialogMessage(DialogMessage.DialogMessageEnum.Err, ex.Message);
				mb.ShowDialog(_form);
				return false;
			}
			return true;
		}

		/// <summary>
		/// If the document text has changed, it asked the user if they want to save their changes.
		/// </summary>
		/// <returns>
		/// Returns True if the user selects: Yes or No;
		/// Returns False if the user selects: Cancel or SaveFile() fails
		/// </returns>
		public bool CheckSave()
		{
			if (_textBox.IsDirty)
			{
				DialogQuestion question = new DialogQuestion();
				string msg = String.Format("Do you want to save changes to {0}?", Path.GetFileName(_fileName));
				question.SetupQuestion("Save Script", msg, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
				switch (question.ShowDialog(_form))
				{
					case DialogResult.No:
						break;
					case DialogResult.Yes:
						// Choosing Yes saves without forcing the dialog. If that save fails or is
						// cancelled, CheckSave returns false so the caller can abort closing.
						if (!SaveFile(false))
							return false;
						break;
					case DialogResult.Cancel:
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Presents a PageSetupDialog to the user
		/// </summary>
		/// <returns>Returns False if an error occurred, otherwise True</returns>
		public bool ShowPageSetupDialog()
		{
			try
			{
				var pageSetup = new PageSetupDialog();
				pageSetup.Document = this;
				pageSetup.ShowDialog(_form);
			}
			catch (Exception ex)
			{
				DialogMessage mb = new DialogMessage(DialogMessage.DialogMessageEnum.Err, ex.Message);
				mb.ShowDialog(_form);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Presents a PrintDialog to the user
		/// </summary>
		/// <returns>Returns False if an error occurred, otherwise True</returns>
		public bool ShowPrintDialog()
		{
			try
			{
				var printDialog = new PrintDialog();
				printDialog.Document = this;
				// The file name becomes the print job name shown in the print queue.
				printDialog.Document.DocumentName = _fileName;
				if (printDialog.ShowDialog(_form) == DialogResult.OK)
				{
					_printIndex = 0;
					Print();
				}
			}
			catch (Exception ex)
			{
				DialogMessage mb = new DialogMessage(DialogMessage.DialogMessageEnum.Err, ex.Message);
				mb.ShowDialog(_form);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Cut the selected text to the clipboard
		/// </summary>
		public void CutText()
		{
			_textBox.Cut();
		}

		/// <summary>
		/// If CanCopy, copy the text to the clipboard
		/// </summary>
		public void CopyText()
		{
			_textBox.Copy();
		}

		/// <summary>
		/// If CanPaste, paste the text from the clipboard
		/// </summary>
		public void PasteText()
		{
			_textBox.Paste();
		}

		/// <summary>
		/// Used to Print the document
		/// </summary>
		/// <param name="pEventArgs"></param>
		protected override void OnPrintPage(PrintPageEventArgs pEventArgs)
		{
			Font printFont = null;
			try
			{
				// OnPrintPage is called once per printed page and lays out the whole text from the
				// start each time, drawing only the characters that fall on page _printIndex. So
				// printing N pages costs N full passes over the text.
				pEventArgs.HasMorePages = false;
				// The page counter is one-based. ShowPrintDialog resets it to 0 before Print(), so
				// the first call sets it to 1. A Print() call made without that reset would carry
				// on numbering from the last print.
				_printIndex++;
				// Positions and the font size are scaled by DPI/100 to turn the event's
				// hundredths-of-an-inch bounds into device units. For example, at 600 DPI the
				// scale is 6, so an 8 pt base font becomes 48 and a 50 margin becomes 300.
				float scaleX = pEventArgs.Graphics.DpiX / 100f;
				float scaleY = pEventArgs.Graphics.DpiY / 100f;
				float fontSize = 8f * scaleX;
				printFont = new Font(FontFamily.GenericMonospace, fontSize, FontStyle.Regular, GraphicsUnit.Point);
				Color Color = System.Drawing.Color.FromArgb(0, 0, 0);
				TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
				// The title band is three font heights tall and sits directly above the top
				// margin. It spans the full page width so HorizontalCenter centres the file name
				// on the page.
				Rectangle rect1 = new Rectangle(0, (int)(pEventArgs.MarginBounds.Y * scaleY - fontSize * 3), (int)(pEventArgs.PageBounds.Width * scaleX), (int)(fontSize * 3));
				TextRenderer.DrawText(pEventArgs.Graphics, Path.GetFileName(_fileName), printFont, rect1, Color, flags);

				flags = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

				//---Print each character individually
				float posX = pEventArgs.MarginBounds.X * scaleX;
				float posY = pEventArgs.MarginBounds.Y * scaleY;
				bool isInQuote = false;
				// The text comes from Characters as a list of strings. The comparisons below
				// against "\"" and "\n" and the Constants lookup all work on these strings, which
				// may be longer than one character.
				List<string> chars = _textBox.Characters(false, 0);
				int page = 1;
				Size size;
				foreach (string c in chars)
				{
					// MeasureText gives each piece its own width, and posX moves on by that width
					// after every piece, whether or not it is drawn on this page. This keeps the
					// layout identical on every pass.
					size = size = TextRenderer.MeasureText(pEventArgs.Graphics, c, printFont, new Size(10, 10), flags);
					Rectangle rect = new Rectangle((int)posX, (int)posY, size.Width, size.Height);
					if (c == @"""")
					{
						// The quote state flips on every quote, including on pages that are not
						// drawn, so a string that spans a page break is still coloured correctly
						// on the next page.
						isInQuote = !isInQuote; //---Check happens below
						if (page == _printIndex)
						{
							if (isInQuote)
							{
								// An opening quote switches the colour before it is drawn, so the
								// quote and everything up to the closing quote use the quoted-text
								// colour.
								Color = System.Drawing.Color.FromArgb(128, 0, 0);
								TextRenderer.DrawText(pEventArgs.Graphics, c, printFont, rect, Color, flags);
							}
							else
							{
								TextRenderer.DrawText(pEventArgs.Graphics, c, printFont, rect, Color, flags);
								// A closing quote is drawn in the quoted-text colour first and
								// only then switches back to black. This makes both quote marks
								// match the text between them.
								Color = System.Drawing.Color.FromArgb(0, 0, 0);
							}
						}
						else
							Color = isInQuote ? System.Drawing.Color.FromArgb(128, 0, 0) : System.Drawing.Color.FromArgb(0, 0, 0);
					}
					else if (c == "\n")
					{
						// Each line advances by two font heights. The horizontal position returns
						// to the left margin and nothing is drawn for the newline itself.
						posY = posY + (int)(fontSize * 2);
						posX = pEventArgs.MarginBounds.X * scaleX;
						// When the next line would not fit above the bottom margin, layout wraps
						// to the top of a new page. Once that new page is past the one being
						// printed, the loop stops and HasMorePages asks for another call.
						if (posY + fontSize * 2 > pEventArgs.MarginBounds.Bottom * scaleY)
						{
							posY = pEventArgs.MarginBounds.Y * scaleY;
							page++;
							if (page > _printIndex)
							{
								pEventArgs.HasMorePages = true;
								break;
							}
							// A newline skips the posX increment at the end of the loop, so the
							// next line starts exactly at the margin.
							continue;
						}
						else
							continue;
					}
					else
					{
						if (page == _printIndex)
						{
							if (isInQuote)
							{
								TextRenderer.DrawText(pEventArgs.Graphics, c, printFont, rect, Color, flags);
							}
							else if (_textBox.Constants().ContainsKey(c.ToLower()))
							{
								Color = System.Drawing.Color.FromArgb(0, 0, 255);
								TextRenderer.DrawText(pEventArgs.Graphics, c, printFont, rect, Color, flags);
								Color = System.Drawing.Color.FromArgb(0, 0, 0);
							}
							else
								TextRenderer.DrawText(pEventArgs.Graphics, c, printFont, rect, Color, flags);
						}
					}
					posX += size.Width;
				}

				//---Footer
				flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
				// The page number band is three font heights tall and is placed one band-height
				// below the bottom margin. It is drawn in black, even if a quote was left open.
				rect1 = new Rectangle(0, (int)(pEventArgs.MarginBounds.Bottom * scaleY + fontSize * 3), (int)(pEventArgs.PageBounds.Width * scaleX), (int)(fontSize * 3));
				TextRenderer.DrawText(pEventArgs.Graphics, Resources.StrPage + " " + _printIndex.ToString(), printFont, rect1, System.Drawing.Color.FromArgb(0, 0, 0), flags);
			}
			catch (Exception ex)
			{
				// Print errors are shown to the user rather than thrown. HasMorePages was set to
				// false at the start, so printing stops after a failed page.
				DialogMessage mb = new DialogMessage(DialogMessage.DialogMessageEnum.Err, ex.Message);
				mb.ShowDialog(_form);
			}
			finally
			{
				if (printFont != null)
					printFont.Dispose();
			}

		}

		#endregion

		#region --- Private Methods ---
		/// <summary>
		/// Used internally to raise OnTextChange when the text or selection changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pTextBox_EventHandler(object sender, EventArgs e)
		{
            var handler = OnTextChange;
            if (handler != null)
            {
                handler();
            }
		}

		#endregion
		public void GoToLine(int pLine)
		{
			// pLine is passed straight to GetFirstCharIndexFromLine, which counts lines from zero.
			// A negative result falls back to the start of the text.
			int index = _textBox.GetFirstCharIndexFromLine(pLine);
			_textBox.SelectionStart = (index >= 0) ? index : 0;
		}

		public void ShowFind()
		{
			_textBox.ShowFind();
		}

		public void FindNext()
		{
			_textBox.FindNext();
		}

		public void ShowGoToLine()
		{
			_textBox.ShowGoToLine();
		}

		/// <summary>
		/// Validates the script
		/// </summary>
		/// <param name="pArguments">Arguments passed to the script</param>
		/// <param name="pErrorLine">If validation returns errors, this is the position in Script where the error occured</param>
		/// <returns>The validation result</returns>
		public string Validate(List<string> pArguments, out int pErrorLine)
		{
			return _textBox.Validate(pArguments, out pErrorLine);
		}

		/// <summary>
		/// Validates and run the script if validation does not return any errors
		/// </summary>
		/// <param name="pArguments">Arguments passed to the script</param>
		/// <param name="pErrorLine">If validation returns errors, this is the position in Script where the error occured</param>
		/// <returns>The validation result</returns>
		public string Run(List<string> pArguments, out int pErrorLine)
		{
			return _textBox.Run(pArguments, out pErrorLine);
		}

		public bool CanUndo()
		{
			return _textBox.CanUndo;
		}

		/// <summary>
		/// This returns whether a redo is available.
		/// </summary>
		public bool RedoUndo()
		{
			return _textBox.CanRedo;
		}

		public void Undo()
		{
			_textBox.Undo();
		}

		public void Redo()
		{
			_textBox.Redo();
		}
	}
}
