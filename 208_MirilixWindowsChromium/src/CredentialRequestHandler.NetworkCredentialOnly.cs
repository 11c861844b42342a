using CefSharp;
using CefSharp.Handler;
using System;
using System.Net;

namespace Mirilix.Windows.Chromium
{
   public class CredentialRequestHandler : RequestHandler
   {
      private readonly Func<NetworkCredential> _funcGetCredentials;
      private readonly Func<string , bool> _funcProcessStudioURL;

      public CredentialRequestHandler( Func<NetworkCredential> funcGetCredentials , Func<string , bool> funcProcessStudioURL ) : base()
      {
         _funcGetCredentials = funcGetCredentials;
         _funcProcessStudioURL = funcProcessStudioURL;
      }

      protected override bool GetAuthCredentials( IWebBrowser browserControl , IBrowser browser , string originUrl , bool isProxy , string host , int port , string realm , string scheme , IAuthCallback callback )
      {
         if ( this._funcGetCredentials == null )
         {
            return base.GetAuthCredentials( browserControl , browser , originUrl , isProxy , host , port , realm , scheme , callback );
         }

         NetworkCredential creds = null;
         // The delegate runs on the control's UI thread, and RunOnUiThread discards any exception,
         // so a throwing delegate leaves creds null.
         Util.RunOnUiThread( ( System.Windows.Forms.Control ) browserControl , () => creds = this._funcGetCredentials() );

         // Returning false cancels the authentication request.
         if ( creds == null )
            return false;

         callback.Continue( creds.UserName , creds.Password );

         return true;
      }

      protected override bool OnBeforeBrowse( IWebBrowser chromiumWebBrowser , IBrowser browser , IFrame frame , IRequest request , bool userGesture , bool isRedirect )
      {
         // The scheme check ignores case, and the delegate's result becomes this method's result,
         // where true cancels the navigation.
         if ( this._funcProcessStudioURL != null && request.Url.StartsWith( "studio://" , true , null ) )
         {
            return this._funcProcessStudioURL( request.Url );
         }

         return base.OnBeforeBrowse( chromiumWebBrowser , browser , frame , request , userGesture , isRedirect );
      }
   }
}
