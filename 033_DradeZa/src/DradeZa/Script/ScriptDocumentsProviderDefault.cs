/*
 * Keeps a Documents collection whose last entry counts as the active document, so the save, close
 * and PDF/A members all act on it. The Open overloads turn the FileNotFound and PasswordFailure
 * results into exceptions. PDF/A export runs a formatter first; if any message reports an error,
 * it closes the document, deletes the target file and reopens the source from its title, and
 * otherwise it saves. The in-place variant writes to a temporary file beside the source, then
 * swaps it in and reopens it. Stamping goes through one shared command processor, created lazily
 * under a static lock and run in an STA apartment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using DradeZa.ArchiveFormats;
using DradeZa.Annotations;
using Mirilix.Stamp;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities.Server;
using Mirilix.Utilities.Stamp;

using SDSizeF = System.Drawing.SizeF;

namespace DradeZa.Script
{
  internal class ScriptDocumentsProviderDefault : AScriptDocumentsProvider
  {
    /// <summary>
    /// Shared by every instance and created on the first Stamp call, so the "stamp" command is
    /// registered only once.
    /// </summary>
    private static ThreadCommandProcessor                         sThreadCommandProcessor = null;
    /// <summary>
    /// Guards both the lazy creation of the processor and each Execute call, so stamp commands from
    /// all instances run one at a time.
    /// </summary>
    private static Object                                         sCriticalSectionLock    = new Object();

    private Documents _documents;

    public ScriptDocumentsProviderDefault()
    {
      _documents = new Documents();
    }

    public override Documents Documents
    {
      get { return _documents; }
    }

    public override Document ActiveDocument
    {
      get
      {
        // With an empty collection this is null, and the members below use it without checking, so
        // they need at least one open document.
        return _documents.Count == 0 ? null : _documents[_documents.Count - 1];
      }
    }

    public override Document New( float pWidth, float pHeight, int pPageCount, Page.PageStyleEnum pPageStyle )
    {
      Document newDoc = _documents.CreateNewDocument();
      // Inserts pPageCount pages of the given size and style at index 0 before the document is
      // activated.
      newDoc.DocCatalog.PageInsert( 0, pWidth, pHeight, pPageCount, pPageStyle );
      _documents.ActivateNewDocument( newDoc );
      return newDoc;
    }

    public override Document Open( String pFileName )
    {
      Documents.DocumentOpenResultEnu result;
      Document document = _documents.Open( pFileName, out result );

      // Only these two results throw; any other result returns the document from Open as it is.
      switch( result )
      {
        case Documents.DocumentOpenResultEnu.FileNotFound:
          throw new Exception( "File Not Found" );

        case Documents.DocumentOpenResultEnu.PasswordFailure:
          throw new Exception( "Invalid Password" );
      }
      return document;
    }

    public override Document Open( String pFileName, String pPassword )
    {
      Documents.DocumentOpenResultEnu result;
      Document document = _documents.Open( pFileName, pPassword, out result );

      switch( result )
      {
        case Documents.DocumentOpenResultEnu.FileNotFound:
          throw new Exception( "File Not Found" );

        case Documents.DocumentOpenResultEnu.PasswordFailure:
          throw new Exception( "Invalid Password" );
      }
      return document;
    }

    public override bool Save( string pFileName, Document.SaveTypeEnum pSaveType )
    {
      Document doc = ActiveDocument;

      // The extension is compared in lower case, so "Report.TXT" goes to text export; any other
      // extension, or none, uses SaveAs with pSaveType.
      switch( Path.GetExtension( pFileName ).ToLower() )
      {
        case ".txt":
          return doc.SaveAsText( ( List<Int32> ) null, pFileName, -1 );

        default:
          return doc.SaveAs( pFileName, pSaveType, -1 );
      }
    }

    public override bool Save( Document.SaveTypeEnum pSaveType )
    {
      Document doc = ActiveDocument;
      // A document that is not dirty returns true without writing; otherwise the result of Save is
      // returned.
      return ( !doc.IsDirtyNoOverride || doc.Save( pSaveType, -1 ) );
    }

    public override bool SaveAsPDFA( String pFileName )
    {
      Document doc = ActiveDocument;
      // The document's string form is kept as the source path, so the document can be reopened if
      // formatting finds errors.
      String originalTitle = doc.ToString();

      bool containsErrors = false;
      FormatterPDFA1b formatter = new FormatterPDFA1b( doc );

      List<FormatterMessage> messages = formatter.Format();
      if( messages != null ) {
        for ( int i = 0; i < messages.Count; i++ ) {
          FormatterMessage message = messages[ i ];
          // Combines every message's error flag with OR, so a single error-level message is enough
          // to abort the export.
          containsErrors |= message.CheckForErrors();
        }
      }

      if ( containsErrors ) {
        // Reopen original file if we stripped any error-level elements
        Documents.Close( doc, false );
        File.Delete( pFileName );

        Documents.DocumentOpenResultEnu result;
        Documents.Open( originalTitle, out result );
        
        // On reopen failure this throws instead of returning; on success the file at pFileName is
        // gone and false is returned.
        if ( result != Documents.DocumentOpenResultEnu.OK ) {
          throw new InvalidOperationException( string.Format( "Failed to re-open the document {0} after checking for formatting errors", originalTitle ) );
        }

        return false;
      }

      // Reached only when no message reported an error; the save always uses the Publish type.
      return doc.SaveAsPDFA( pFileName, Document.SaveTypeEnum.Publish, -1 );
    }
   
    public override bool SaveAsPDFA()
    {
      Document doc = ActiveDocument;

      String originalTitle = doc.ToString();
      // The temporary file sits in the source's folder under a GUID name, so the later Move stays
      // within one directory.
      String tempTitle     = Path.Combine( Path.GetDirectoryName( originalTitle ), Guid.NewGuid().ToString() + ".pdf" );

      if ( SaveAsPDFA( tempTitle ) )
      {
        // The document must be closed before its source file is deleted and replaced; reopening
        // then makes the new file active. If the export fails, the source file is left in place.
        Close();
        File.Delete( originalTitle );
        File.Move( tempTitle, originalTitle );
        Open( originalTitle );
        return true;
      }

      return false;
    }

    public override void Close()
    {
      Document doc = ActiveDocument;
      _documents.Close( doc, false );
    }

    public override void CloseAll()
    {
      _documents.CloseAll( false, true );
    }

    public override void Stamp( Document pDocument , String pFileName, AnnotationBRXStamp.StampOriginEnum pOrigin, float pX, float pY, float pRotation, float pScale, float pOpacity, BlendModeEnum pBlendMode, List<Int32> pPages, Boolean pLocked )
    {
      lock( sCriticalSectionLock )
      {
        if ( sThreadCommandProcessor == null )
        {
          sThreadCommandProcessor = new ThreadCommandProcessor();
          // The handler casts its arguments back by position, so their order must match the array
          // built in the Execute call below.
          sThreadCommandProcessor.RegisterCommand( "stamp", ( pObjects ) =>
            {
              Document            document   = pObjects[ 0 ] as Document;
              String              fileName   = pObjects[ 1 ] as String;
              AnnotationBRXStamp.StampOriginEnum origin     = ( AnnotationBRXStamp.StampOriginEnum ) pObjects[ 2 ];
              float               x          = ( float ) pObjects[ 3 ];
              float               y          = ( float ) pObjects[ 4 ];
              float               rotation   = ( float ) pObjects[ 5 ];
              float               scale      = ( float ) pObjects[ 6 ];
              float               opacity    = ( float ) pObjects[ 7 ];
              BlendModeEnum       blendMode  = ( BlendModeEnum ) pObjects[ 8 ];
              List<Int32>         pages      = pObjects[ 9 ] as List<Int32>;
              Boolean             locked     = ( Boolean ) pObjects[ 10 ];

              // Relative stamp names are resolved against the stamp folder; rooted paths are used
              // as given.
              if ( !Path.IsPathRooted( fileName ) )
              {
                String       folder = StampUtil.GetStampFolder();
                fileName = Path.Combine( folder, fileName );
              }

              StampWrapper     stampWrapper = new StampWrapper( fileName );
              // If the stamp file cannot be opened, no page changes and the command still returns
              // null; otherwise the size is read and the wrapper closed before any page is
              // stamped.
              if ( ( stampWrapper.Open() ) )
              {
                SDSizeF size = new SDSizeF( stampWrapper.StampWidth, stampWrapper.StampHeight );
                stampWrapper.Close();

                for ( Int32 pageIndex = 0; pageIndex < pages.Count; pageIndex++ )
                {
                  // Each entry in pages is an index into the document's page list, and its
                  // annotations are loaded before the stamp is applied.
                  Page    page          = document.DocCatalog.Pages[ pages[ pageIndex ] ];
                  page.LoadAnnotations( false );

                  AnnotationBRXStamp.ApplyStamp( page, fileName, size, origin, x, y, rotation, scale, opacity, blendMode, locked );
                }
              }
              return null;
            } );
          // Initialized only after the command is registered, on a single-threaded apartment.
          sThreadCommandProcessor.Initialize( ApartmentState.STA );
        }
        sThreadCommandProcessor.Execute( "stamp", new Object[] { pDocument, pFileName, pOrigin, pX, pY, pRotation, pScale, pOpacity, pBlendMode, pPages, pLocked } );
      }
    }
  }
}
