using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.Script.Properties;

using Mirilix.Core.Utilities.UI.Framework;
using Mirilix.Core.Utilities.UI.Framework.Dialogs;

//=================================================================================================
namespace Mirilix.Script
{
  //=================================================================================================
  //
  // This class inherits from the Printing framework PrintDocument. It is used to create a document
  // which can be printed.
  //
  //=================================================================================================
  public class ScriptDocument : PrintDocument
  {
    //-------------------------------------------------
    // Veriables
    //-------------------------------------------------
    private String m_sFileName;
    private ScriptEditBox m_oScriptEditBox;
    private Form m_oParentForm;

    private OpenFileDialog m_oOpenFileDialog;
    private SaveFileDialog m_oSaveFileDialog;
    private Int32 m_iPrintPage;

    //-------------------------------------------------
    // Events
    //-------------------------------------------------
    public event DradeZa.Handler OnTextChange;

    //-------------------------------------------------
    // Constructor
    //-------------------------------------------------
    /// <summary>
    /// Default document constructor
    /// </summary>
    /// <param name="pFileName">File name of document</param>
    /// <param name="pScriptEditBox">Edit control to use</param>
    public ScriptDocument( String pFileName , ScriptEditBox pScriptEditBox )
    {
      // Variables
      //-----------------
      m_sFileName = pFileName;
      // Margins are in hundredths of an inch: half an inch at the sides and three quarters at top
      // and bottom, leaving room for the header and footer bands.
      this.DefaultPageSettings.Margins = new Margins( 50 , 50 , 75 , 75 );
      m_oScriptEditBox = pScriptEditBox;
      // A new document starts clean, so closing it before any edit asks no save question.
      m_oScriptEditBox.ResetDirty();
      // Returns null if the edit box is not yet on a form; dialogs are then shown without an
      // owner.
      m_oParentForm = m_oScriptEditBox.FindForm();

      m_oOpenFileDialog = new OpenFileDialog();
      m_oOpenFileDialog.DefaultExt = "txt";
      m_oOpenFileDialog.Filter = "Script files|*.bci|Script text files|*.txt|All files|*.*";
      m_oOpenFileDialog.Title = "Open Script File";

      m_oSaveFileDialog = new SaveFileDialog();
      m_oSaveFileDialog.DefaultExt = "txt";
      m_oSaveFileDialog.Filter = "Script files|*.bci|Script text files|*.txt|All files|*.*";
      m_oSaveFileDialog.Title = "Save Script File";

      // Events
      //-----------------
      m_oScriptEditBox.TextChanged += new EventHandler( this.ScriptEditBox_TextChanged );
      // Selection changes raise the same notification, so listeners can refresh the caret line and
      // column too.
      m_oScriptEditBox.SelectionChanged += new EventHandler( this.ScriptEditBox_TextChanged );

      // Update lines count
      //-----------------
      if ( OnTextChange != null )
        OnTextChange();
    }

    //-------------------------------------------------
    // Properties
    //-------------------------------------------------
    public String Text
    {
      get { return m_oScriptEditBox.Text; }
      set { m_oScriptEditBox.Text = value; }
    }

    public Int32 SelectionLine
    {
      // One-based line of the caret, used by displays such as a status line.
      get { return m_oScriptEditBox.GetLineFromCharIndex( m_oScriptEditBox.SelectionStart ) + 1; }
    }

    public Int32 SelectionColumn
    {
      // One-based column: the caret offset minus the start of its line, plus one. With the caret
      // at the start of a line it is 1.
      get { return m_oScriptEditBox.SelectionStart - m_oScriptEditBox.GetFirstCharIndexOfCurrentLine() + 1; }
    }

    //-------------------------------------------------
    //
    // Function: New
    // This subroutine creates a new file.
    //
    //-------------------------------------------------
    /// <summary>
    /// Create a new document providing file name
    /// </summary>
    /// <param name="pFileName">The document file path</param>
    /// <returns>False, if failed</returns>
    public Boolean NewFile( String pFileName )
    {
      try
      {
        // Create new file..
        //------------------
        m_oScriptEditBox.Text = String.Empty;
        m_sFileName = pFileName;
        // Dirty and undo are reset after the text is replaced, since assigning Text itself marks
        // the box as changed.
        m_oScriptEditBox.ResetDirty();
        m_oScriptEditBox.ResetUndoRedo();

        // Update lines count
        //-----------------
        if ( OnTextChange != null )
          OnTextChange();
      }

      catch ( Exception oException )
      {
        DialogMessageWinForms oMessageDialog = new DialogMessageWinForms( DialogMessageWinForms.DialogMessageEnum.Error , oException.Message );
        oMessageDialog.ShowDialog( m_oParentForm );
        return false;
      }

      return true;
    }

    //-------------------------------------------------
    //
    // Function: OpenFile
    // This function opens the file to string.
    //
    //-------------------------------------------------
    /// <summary>
    /// Prompt to and open the document
    /// </summary>
    /// <returns>False, if failed</returns>
    public Boolean OpenFile( Boolean pPrompt )
    {
      try
      {
        // Open or show browse dialog and open...
        //------------------
        if ( pPrompt )
        {
          if ( m_oOpenFileDialog.ShowDialog( m_oParentForm ) == DialogResult.OK )
          {
            String sFileName = m_oOpenFileDialog.FileName;

            // Read as UTF-8 to match the encoding used when saving.
            using StreamReader oReader = new StreamReader( sFileName , Encoding.UTF8 );
            m_oScriptEditBox.Text = oReader.ReadToEnd();
            // Moves the caret to the top so the new file is shown from its first line.
            m_oScriptEditBox.SelectionStart = 0;
            // The name is taken only after a successful read, so a failed open keeps the previous
            // file name.
            m_sFileName = sFileName;
            m_oScriptEditBox.ResetDirty();
            m_oScriptEditBox.ResetUndoRedo();

            // Update lines count
            //-----------------
            if ( OnTextChange != null )
              OnTextChange();
          }
        }
        else
        {
          // Document already has a path, so only open current document
          //------------------
          if ( File.Exists( m_sFileName ) )
          {
            using StreamReader oReader = new StreamReader( m_sFileName , Encoding.UTF8 );
            m_oScriptEditBox.Text = oReader.ReadToEnd();
            m_oScriptEditBox.SelectionStart = 0;
          }
          else
            m_oScriptEditBox.Text = String.Empty;
          m_oScriptEditBox.ResetDirty();
          m_oScriptEditBox.ResetUndoRedo();

          // Update lines count
          //-----------------
          if ( OnTextChange != null )
            OnTextChange();
        }
      }

      catch ( Exception oException )
      {
        DialogMessageWinForms oMessageDialog = new DialogMessageWinForms( DialogMessageWinForms.DialogMessageEnum.Error , oException.Message );
        oMessageDialog.ShowDialog( m_oParentForm );
        return false;
      }

      return true;
    }

    //-------------------------------------------------
    //
    // Function: SaveFile
    // This function saves the current string to a file.
    //
    //-------------------------------------------------
    /// <summary>
    /// Save a document. Prompt for a file name if doesn't exist or forceSaveAs is True.
    /// </summary>
    /// <param name="pForceSaveAs">Force a save as</param>
    /// <returns>False, if failed</returns>
    public Boolean SaveFile( Boolean pForceSaveAs )
    {
      try
      {
        // Prompt for new file name...
        //-----------------
        if ( !File.Exists( m_sFileName ) | pForceSaveAs )
        {
          // The dialog starts in the folder and under the name of the current file.
          m_oSaveFileDialog.InitialDirectory = Path.GetDirectoryName( m_sFileName );
          m_oSaveFileDialog.FileName = Path.GetFileName( m_sFileName );

          if ( m_oSaveFileDialog.ShowDialog( m_oParentForm ) == DialogResult.OK )
            m_sFileName = m_oSaveFileDialog.FileName;

          // If user canceled file browser, then return
          //-----------------
          else
            return false;
        }

        // Save the file
        //-----------------
        using ( StreamWriter oWriter = new StreamWriter( m_sFileName , false , Encoding.UTF8 ) )
          oWriter.Write( m_oScriptEditBox.Text );

        // Update lines count
        //-----------------
        m_oScriptEditBox.ResetDirty();
        if ( OnTextChange != null )
          OnTextChange();
      }

      catch ( Exception oException )
      {
        DialogMessageWinForms oMessageDialog = new DialogMessageWinForms( DialogMessageWinForms.DialogMessageEnum.Error , oException.Message );
        oMessageDialog.ShowDialog( m_oParentForm );
        return false;
      }

      return true;
    }

    //-------------------------------------------------
    //
    // Function: CheckSave
    // Checks if the file should be saved.
    //
    //-------------------------------------------------
    /// <summary>
    /// Prompt to save the document if it has unsaved changes
    /// </summary>
    /// <returns>False, if canceled</returns>
    public Boolean CheckSave()
    {
      // Returns true, go ahead, when there is nothing to save, when the user answers No, or when a
      // save succeeds.
      if ( m_oScriptEditBox.IsDirty )
      {
        // If changes have been made, then prompt user to save
        //-------------
        DialogQuestionWinForms oQuestionDialog = new DialogQuestionWinForms();
        String sQuestion = String.Format( "Do you want to save changes to {0}?" , Path.GetFileName( m_sFileName ) );
        oQuestionDialog.SetupQuestion( "Save Script" , sQuestion , DialogQuestionWinForms.DialogQuestionEnum.Yes_No_Cancel );
        DialogResult oResult = oQuestionDialog.ShowDialog( m_oParentForm );

        // Cancel operation
        //-------------
        if ( oResult == DialogResult.Cancel )
          return false;

        // Save file
        //-------------
        if ( oResult == DialogResult.Yes )
        {
          // A cancelled or failed save counts as cancel, so the caller does not discard the edits.
          if ( !SaveFile( false ) )
            return false;
        }
      }

      return true;
    }

    //-------------------------------------------------
    //
    // Function: ShowPageSetupDialog
    // This function displays the page setup dialog.
    //
    //-------------------------------------------------
    /// <summary>
    /// Display the page setup dialog
    /// </summary>
    /// <returns>False, if failed</returns>
    public Boolean ShowPageSetupDialog()
    {
      try
      {
        // Create Page Setup dialog
        //-----------------
        PageSetupDialog oPSD = new PageSetupDialog();
        // Connects the dialog to this document's DefaultPageSettings, so changed margins and paper
        // apply to the next print.
        oPSD.Document = this;

        // Display dialog
        //-----------------
        oPSD.ShowDialog( m_oParentForm );
      }

      catch ( Exception oException )
      {
        DialogMessageWinForms oMessageDialog = new DialogMessageWinForms( DialogMessageWinForms.DialogMessageEnum.Error , oException.Message );
        oMessageDialog.ShowDialog( m_oParentForm );
        return false;
      }

      return true;
    }

    //-------------------------------------------------
    //
    // Function: ShowPrintDialog
    // This function displays the print dialog.  If the
    // user then clicks the "OK" button, printing starts.
    //
    //-------------------------------------------------
    /// <summary>
    /// Display the print dialog
    /// </summary>
    /// <returns>False, if failed</returns>
    public Boolean ShowPrintDialog()
    {
      try
      {
        // Create Print dialog
        //-----------------
        PrintDialog oPrintDialog = new PrintDialog();
        oPrintDialog.Document = this;
        oPrintDialog.Document.DocumentName = m_sFileName;

        // Start printing if user clicks OK
        //-----------------
        if ( oPrintDialog.ShowDialog( m_oParentForm ) == DialogResult.OK )
        {
          // Page counting restarts before every job, because OnPrintPage increments before
          // drawing.
          m_iPrintPage = 0;
          this.Print();
        }
      }

      catch ( Exception oException )
      {
        DialogMessageWinForms oMessageDialog = new DialogMessageWinForms( DialogMessageWinForms.DialogMessageEnum.Error , oException.Message );
        oMessageDialog.ShowDialog( m_oParentForm );
        return false;
      }

      return true;
    }

    //-------------------------------------------------
    //
    // Function: OnPrintPage
    // This function prints the file page by page.
    //
    //-------------------------------------------------
    /// <summary>
    /// Print the document
    /// </summary>
    /// <param name="e">PrintPageEventArgs</param>
    protected override void OnPrintPage( PrintPageEventArgs e )
    {
      try
      {
        // Cleared first so that an exception, or running out of tokens, ends the print job; it is
        // set again only when a token would start a page past the current one.
        e.HasMorePages = false;
        // The print engine calls this once per page; the counter, reset to 0 before Print, gives
        // the page being drawn. Every call re-walks all tokens from the start and draws only those
        // falling on page m_iPrintPage, so printing n pages costs about n passes over the text.
        m_iPrintPage++;

        // Scale factors relative to 100 units per inch. At 600 dpi the factor is 6, so the 8 point
        // font becomes 48 points and a 50 unit margin is placed at 300.
        Single fDpiScaleX = e.Graphics.DpiX / 100;
        Single fDpiScaleY = e.Graphics.DpiY / 100;

        // Create font to use and color
        //-------------------
        Single fFontSize = ( 8 * fDpiScaleX );
        using Font oRegularFont = new Font( FontFamily.GenericMonospace , fFontSize , FontStyle.Regular , GraphicsUnit.Point );
        Color oColor = Color.FromArgb( 0 , 0 , 0 );
        TextFormatFlags fFlags = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding | TextFormatFlags.HorizontalCenter;

        // Print page header
        //-------------------
        Int32 iHeaderX = 0;
        // The header sits in a band three font sizes high just above the top margin. With a top
        // margin of 75 at 600 dpi and a 48 point font this is 450 - 144 = 306.
        Int32 iHeaderY = (Int32)( e.MarginBounds.Y * fDpiScaleY - ( fFontSize * 3 ) );
        Rectangle oHeaderRect = new Rectangle( iHeaderX , iHeaderY , (Int32)( e.PageBounds.Width * fDpiScaleX ) , (Int32)( fFontSize * 3 ) );
        TextRenderer.DrawText( e.Graphics , Path.GetFileName( m_sFileName ) , oRegularFont , oHeaderRect , oColor , fFlags );

        // Parse return...
        //-------------------
        fFlags = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
        Single fPrintLeft = e.MarginBounds.X * fDpiScaleX;
        Single fPrintTop = e.MarginBounds.Y * fDpiScaleY;
        // Quote state and page count are local, so every page starts from the document start with
        // quotes closed and page 1; a quote opened on an earlier page is still tracked correctly.
        Boolean bInQuotes = false;
        Int32 iPage = 1;
        // Tokens are laid out left to right by measured width with no wrapping; a line wider than
        // the margin box runs past the right margin.
        foreach ( String sToken in m_oScriptEditBox.Tokenize( false , 0 ) )
        {
          // Get string dimensions...
          //-------------------
          Size oMeasureSize = TextRenderer.MeasureText( e.Graphics , sToken , oRegularFont , new Size( 10 , 10 ) , fFlags );
          Size oTextSize = oMeasureSize;

          oTextSize = oMeasureSize;
          Rectangle oProcessRect = new Rectangle( (Int32)fPrintLeft , (Int32)fPrintTop , oTextSize.Width , oTextSize.Height );

          // Handle comments '...'
          //------------------
          if ( sToken == "\"" )
          {
            // The toggle happens on every page, even where nothing is drawn, so the state stays in
            // step with earlier pages.
            bInQuotes = !bInQuotes;

            if ( iPage == m_iPrintPage )
            {
              // The opening quote takes the quote colour and the closing quote is drawn in it
              // before black is restored, so both quote marks match the quoted text.
              if ( bInQuotes )
              {
                oColor = Color.FromArgb( 128 , 0 , 0 );
                TextRenderer.DrawText( e.Graphics , sToken , oRegularFont , oProcessRect , oColor , fFlags );
              }
              else
              {
                TextRenderer.DrawText( e.Graphics , sToken , oRegularFont , oProcessRect , oColor , fFlags );
                oColor = Color.FromArgb( 0 , 0 , 0 );
              }
            }
            else
              oColor = bInQuotes ? Color.FromArgb( 128 , 0 , 0 ) : Color.FromArgb( 0 , 0 , 0 );
          }

          else
          {
            // Figure out if new page...
            //-------------------
            if ( sToken == "\n" )
            {
              // Each newline advances by two font sizes, truncated to a whole number, and resets
              // the pen to the left margin.
              fPrintTop = fPrintTop + (Int32)( fFontSize * 2 ); ;
              fPrintLeft = e.MarginBounds.X * fDpiScaleX;

              // Breaks the page when the next line would cross the bottom margin. Only newlines
              // move to a new page, so a single very long line is never split.
              if ( ( fPrintTop + ( fFontSize * 2 ) ) > e.MarginBounds.Bottom * fDpiScaleY )
              {
                fPrintTop = e.MarginBounds.Y * fDpiScaleY;
                iPage++;

                // Stops at the first token past the current page and asks for another call; when
                // the tokens run out on this page it is the last one.
                if ( iPage > m_iPrintPage )
                {
                  e.HasMorePages = true;
                  break;
                }
              }
            }
            else if ( iPage == m_iPrintPage )
            {
              // Show comments
              //---------------
              if ( bInQuotes )
                TextRenderer.DrawText( e.Graphics , sToken , oRegularFont , oProcessRect , oColor , fFlags );

              // Show commands
              //---------------
              else if ( m_oScriptEditBox.CommandList.ContainsKey( sToken.ToLower() ) )
              {
                oColor = Color.FromArgb( 0 , 0 , 255 );
                TextRenderer.DrawText( e.Graphics , sToken , oRegularFont , oProcessRect , oColor , fFlags );
                // Colour is restored straight away so that only the command token is blue.
                oColor = Color.FromArgb( 0 , 0 , 0 );
              }

              // Show normal text
              //---------------
              else
                TextRenderer.DrawText( e.Graphics , sToken , oRegularFont , oProcessRect , oColor , fFlags );
            }
          }

          // Set pen pointer ahead...
          //-------------------
          fPrintLeft = fPrintLeft + oTextSize.Width;
        }

        // Print page footer...
        //-------------------
        fFlags = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding | TextFormatFlags.HorizontalCenter;
        Int32 iFooterX = 0;
        // The footer is three font sizes below the bottom margin and shows the page number being
        // drawn.
        Int32 iFooterY = (Int32)( e.MarginBounds.Bottom * fDpiScaleY + ( fFontSize * 3 ) );
        Rectangle oFooterRect = new Rectangle( iFooterX , iFooterY , (Int32)( e.PageBounds.Width * fDpiScaleX ) , (Int32)( fFontSize * 3 ) );
        TextRenderer.DrawText( e.Graphics , Resources.StrPage + " " + m_iPrintPage.ToString() , oRegularFont , oFooterRect , Color.FromArgb( 0 , 0 , 0 ) , fFlags );
      }
      catch ( Exception oException )
      {
        // An error in one page only shows a message; HasMorePages stays false, so the job ends
        // with what has been printed.
        DialogMessageWinForms oMessageDialog = new DialogMessageWinForms( DialogMessageWinForms.DialogMessageEnum.Error , oException.Message );
        oMessageDialog.ShowDialog( m_oParentForm );
      }
    }

    //-------------------------------------------------
    //
    // Function: CutText
    // This function cuts text to the clipboard
    //
    //-------------------------------------------------
    /// <summary>
    /// Cut text to the clipboard
    /// </summary>
    public void CutText()
    {
      m_oScriptEditBox.Cut();
    }

    //-------------------------------------------------
    //
    // Function: CopyText
    // This function copies text to the clipboard
    //
    //-------------------------------------------------
    /// <summary>
    /// Copy text to the clipboard
    /// </summary>
    public void CopyText()
    {
      m_oScriptEditBox.Copy();
    }

    //-------------------------------------------------
    //
    // Function: PasteText
    // This function pastes text from the clipboard
    //
    //-------------------------------------------------
    /// <summary>
    /// Paste text from the clipboard
    /// </summary>
    public void PasteText()
    {
      m_oScriptEditBox.Paste();
    }

    //-------------------------------------------------
    // Events
    //-------------------------------------------------
    /// <summary>
    /// Renumber the lines when changes have been made
    /// </summary>
    /// <param name="sender">Unused</param>
    /// <param name="e">Unused</param>
    private void ScriptEditBox_TextChanged( object sender , EventArgs e )
    {
      // Update lines count
      //-----------------
      if ( OnTextChange != null )
        OnTextChange();
    }

    //-------------------------------------------------
    //
    // Properties
    //
    //-------------------------------------------------
    public String FileName { get { return m_sFileName; } }

    public Boolean IsDirty { get { return m_oScriptEditBox.IsDirty; } }

    public Boolean CanCopy { get { return !String.IsNullOrEmpty( m_oScriptEditBox.SelectedText ); } }

    public Boolean CanPaste { get { return Clipboard.ContainsText(); } }

    //-------------------------------------------------
    //
    // Function: GoToLine
    // This function takes the pLine parameter.  This
    // indicates to which line in the text editor box
    // the selection cursor will move.
    //
    //-------------------------------------------------
    /// <summary>
    /// Move to specific line
    /// </summary>
    /// <param name="pLine">Line number</param>
    public void GoToLine( Int32 pLine )
    {
      // Line numbers here are zero-based, one less than SelectionLine shows.
      Int32 iIndex = m_oScriptEditBox.GetFirstCharIndexFromLine( pLine );

      // Note: setting a negative number will unselect text.
      //-----------------
      m_oScriptEditBox.SelectionStart = ( iIndex >= 0 ) ? iIndex : 0;
    }

    //-------------------------------------------------
    //
    // Function: ShowFind
    // This function displays the find dialog.
    //
    //-------------------------------------------------
    /// <summary>
    /// Show the find dialog
    /// </summary>
    public void ShowFind()
    {
      m_oScriptEditBox.ShowFind();
    }

    //-------------------------------------------------
    //
    // Function: FindNext
    // This function moves the cursor to the next
    // match from the current cursor position.
    //
    //-------------------------------------------------
    /// <summary>
    /// Find next occurance
    /// </summary>
    public void FindNext()
    {
      m_oScriptEditBox.FindNext();
    }

    //-------------------------------------------------
    //
    // Function: ShowGoToLine
    // This functions displays and handles the GoToLine
    // dialog.
    //
    //-------------------------------------------------
    /// <summary>
    /// Show the go to line dialog
    /// </summary>
    public void ShowGoToLine()
    {
      m_oScriptEditBox.ShowGoToLine();
    }

    //-------------------------------------------------
    //
    // Function: Validate
    // This subroutine checks the script for a valid
    // script and returns the error message.
    //
    //-------------------------------------------------
    /// <summary>
    /// Validate script
    /// </summary>
    /// <param name="pArguments">List of options</param>
    /// <param name="pErrorLine">Line in error</param>
    /// <returns>Error messages</returns>
    public String Validate( List<String> pArguments , out Int32 pErrorLine )
    {
      return m_oScriptEditBox.Validate( pArguments , out pErrorLine );
    }

    //-------------------------------------------------
    //
    // Function: Run
    // This subroutine runs the script and returns
    // the error message.
    //
    //-------------------------------------------------
    /// <summary>
    /// Run the script
    /// </summary>
    /// <param name="pArguments">List of options</param>
    /// <param name="pErrorLine">Line in error</param>
    /// <returns>Error messages</returns>
    public String Run( List<String> pArguments , out Int32 pErrorLine )
    {
      return m_oScriptEditBox.Run( pArguments , out pErrorLine );
    }

    //-------------------------------------------------
    //
    // Function: CanUndo
    // This function determins if any Undo is remaining.
    // It returns true if there is any Undo content
    // left. It returns false otherwise.
    //
    //-------------------------------------------------
    /// <summary>
    /// Determins if there any undo remaining
    /// </summary>
    /// <returns>True, if can undo</returns>
    public Boolean CanUndo()
    {
      return m_oScriptEditBox.CanUndo;
    }

    //-------------------------------------------------
    //
    // Function: RedoUndo
    // This function determins if any Redo is remaining.
    // It returns true if there is any Redo content
    // left. It returns false otherwise.
    //
    //-------------------------------------------------
    /// <summary>
    /// Determins if any redo remaining
    /// </summary>
    /// <returns>True, if can redo</returns>
    public Boolean RedoUndo()
    {
      return m_oScriptEditBox.CanRedo;
    }

    //-------------------------------------------------
    //
    // Function: Undo
    // Undo the last changes
    //
    //-------------------------------------------------
    /// <summary>
    /// Undo
    /// </summary>
    public void Undo()
    {
      m_oScriptEditBox.Undo();
    }

    //-------------------------------------------------
    //
    // Function: Redo
    // Redo the last changes
    //
    //-------------------------------------------------
    /// <summary>
    /// Redo
    /// </summary>
    public void Redo()
    {
      m_oScriptEditBox.Redo();
    }
  }
}
