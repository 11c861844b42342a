/*
 * Decides how the embedded browser handles each download and reports its progress and completion.
 * Before a download starts, local non-PDF files are opened with the shell instead of being
 * downloaded. Anything else goes to a temp folder, and only non-PDFs prompt the user for a path.
 * As updates arrive, a progress view is created once through the injected factory and then fed
 * percentages, and its cancellation token cancels the download. On completion, the progress view
 * is closed and subscribers get the URL, names, path and MIME type.
 */
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Web;
using CefSharp;
using IWebBrowser = CefSharp.IWebBrowser;
using System;
using System.Diagnostics;
using System.IO;

namespace Mirilix.Windows.Chromium
{
   class DownloadHandler : IDownloadHandler
   {
      public event EventHandler<DownloadRequest> OnDownloadComplete;

      private IProgressNoUIViewModel _progressVm;
      private readonly Func<IProgressNoUIViewModel> _progressDel;
      private const string MIME_TYPE_PDF = "application/pdf";
      private const string PDF_EXTENSION = ".pdf";
      /// <summary>
      /// Shared between update calls; while true, _progressVm holds the one progress view this
      /// handler is driving.
      /// </summary>
      private bool _progressShown;

      public DownloadHandler( Func<IProgressNoUIViewModel> progress ) : base()
      {
         _progressDel = progress;
      }

      /// <inheritdoc/>
      public bool CanDownload( IWebBrowser chromiumWebBrowser , IBrowser browser , string url , string requestMethod )
      {
         return true;
      }

      /// <inheritdoc/>
      public void OnBeforeDownload( IWebBrowser chromiumWebBrowser , IBrowser browser , DownloadItem downloadItem , IBeforeDownloadCallback callback )
      {
         _progressShown = false;
         bool usePdfViewer = DownloadHandler.IsPdfDownloadRequest( downloadItem );

         // A local file that is not a PDF never reaches the callback, so it is opened rather than
         // downloaded.
         if ( new System.Uri( downloadItem.Url ).IsFile == true && !usePdfViewer )
         {
            try
            {
               Process.Start( downloadItem.OriginalUrl );
            }
            catch ( Exception ex )
            {
               UtilitiesFactory.Worker.GetLogger().Log( ex.Message );
            }
         }
         else if ( !callback.IsDisposed ) // Attempted download of files is handled here.
         {
            using ( callback )
            {
               string path = Path.Combine( Path.Combine( Path.GetTempPath(), @"Mirilix Temp\" ), downloadItem.SuggestedFileName );

               // The showDialog flag is the inverse of the PDF test, so PDFs are saved silently to
               // the temp path and other files ask the user first.
               callback.Continue( path , !usePdfViewer );
            }
         }
      }

      /// <inheritdoc/>
      public void OnDownloadUpdated( IWebBrowser chromiumWebBrowser , IBrowser browser , DownloadItem downloadItem , IDownloadItemCallback callback )
      {
         if ( !_progressShown )
         {
            // Progress appears only mid-download, once the percentage is strictly between 0 and
            // 100, so a download that jumps straight to 100 shows none.
            if ( downloadItem.PercentComplete > 0 && downloadItem.PercentComplete < 100 && !downloadItem.IsCancelled && !new System.Uri( downloadItem.Url ).IsFile )
            {
               _progressVm = _progressDel();
               _progressShown = true;
            }
         }
         else
         {
            if ( _progressVm.CancellationToken.IsCancellationRequested )
            {
               callback.Cancel();

               if ( _progressShown )
               {
                  _progressVm.CloseProgress();
                  _progressShown = false;
               }

               // Returning skips the completion check below.
               return;
            }

            // For example, 512 of 2048 bytes received gives a progress of 25.
            _progressVm.Progress = ( ( double ) downloadItem.ReceivedBytes * 100 ) / downloadItem.TotalBytes;
            _progressVm.Message = Path.GetFileName( downloadItem.FullPath );
         }

         if ( downloadItem.IsComplete )
         {
            if ( _progressShown )
            {
               _progressVm.CloseProgress();
            }

            this.OnDownloadComplete?.Invoke( this , new DownloadRequest( downloadItem.Url , downloadItem.SuggestedFileName , downloadItem.FullPath , downloadItem.MimeType ) );
         }
      }

      public static bool IsPdfDownloadRequest( DownloadItem request )
      {
         // Any one of the three tests marks the item as a PDF.
         return request.MimeType == MIME_TYPE_PDF || DownloadHandler.IsPdfPath( request.SuggestedFileName ) || DownloadHandler.IsPdfPath( request.FullPath ); // Check both suggested and full to verify both the name given from the web server and our local path we're saving to are pdfs
      }

      public static bool IsPdfPath( string path )
      {
         // Currently the extension is the only way to tell if it's a pdf, that or trying to read the file signature...
         return string.Equals( Path.GetExtension( path ) , DownloadHandler.PDF_EXTENSION , StringComparison.OrdinalIgnoreCase );
      }
   }
}
