using System;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using DradeZa.Actions;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Application-level URL Action handler for "mirilix://create/?Operation=JoinByID&SessionID=xxx&BBID=yyy" origin is a PDF file and there is no string
	/// mirilix://file/ at the beginning (not using UTM)
	/// </summary>
	public class SessionUrlHandler : StudioUrlHandler
	{
		public SessionUrlHandler( String pStudioID, StudioViewModel pViewModel )
			:base( pStudioID, pViewModel )
		{
		}

		/// <summary>
		/// GoOnlineAndJoinByID is passed to LoginCheckCredentials, so that call decides when the
		/// join runs.
		/// </summary>
		public override void HandleUrl()
		{
			// First try to log in with saved credentials
			var loginTask = this.ViewModel.LoginCheckCredentials( GoOnlineAndJoinByID, false, false );
		}

		public override async Task HandleUrlAsync( ActionGoToR pActionGoToR, Action pCompletionAction )
		{
			// First try to log in with saved credentials
			await this.ViewModel.LoginCheckCredentials();
			// If the saved credentials do not log in, the session is not joined and the method
			// returns without further action.
			if ( this.ViewModel.IsLoggedIn )
			{
				// jump to the right session
				await JoinByID();
			}
		}
	}
}
