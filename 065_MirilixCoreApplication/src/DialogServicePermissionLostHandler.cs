/*
 * Handles an upload that failed because the user lost document or markup permission. It asks a
 * yes/no question, and on yes it checks the session's SaveAs right through the main-thread
 * invoker. It then offers a save dialog so the document can be written to a local PDF through
 * Document.SaveAs into the injected Documents.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Remote;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using static Mirilix.Studio.Client.SDK.Sessions.StudioSessionDocuments;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Application
{
	public class DialogServicePermissionLostHandler : ILostPermissionHandler
	{
		private readonly IStudioDialogService _dialogService;
		private readonly Documents _documents;
		private readonly IMainThreadInvoker _invoker;

		public DialogServicePermissionLostHandler(IStudioDialogService dialogService, Documents documents, IMainThreadInvoker invoker)
		{
			_dialogService = dialogService;
			_documents = documents;
			_invoker = invoker;
		}

		public async Task HandleLostPermission(UploadErrorHandler uploadError)
		{
			bool alertResult = false;
			// Any other Reason matches no case, so alertResult stays false and the method returns
			// without showing anything.
			switch (uploadError.Reason)
			{
				case UploadErrorHandler.FailureReason.LostDocumentPermission:
					alertResult = await _dialogService.PresentAlertViewYesNoAsync(
						   CoreLoc.Translated.StrPermissionDenied,
						   string.Format(CoreLoc.Translated.StrDocumentUploadPermissionDenied, uploadError.Document.Id.name),
						   YesNoDialogType.PendingUploadFailed
						   );
					break;
				case UploadErrorHandler.FailureReason.LostMarkupPermission:
					alertResult = await _dialogService.PresentAlertViewYesNoAsync(
						  CoreLoc.Translated.StrPermissionDenied,
						  string.Format(CoreLoc.Translated.StrMarkupUploadPermissionDenied, uploadError.Document.Id.name),
						  YesNoDialogType.PendingUploadFailed
						  );
					break;
			}

			if (!alertResult)
				return;

			// The permission check and dialogs are handed to the main-thread invoker, and this
			// method does not wait for their result.
			_invoker.Invoke(async () =>
			{
				// Without SaveAs rights the user gets only an error message and no save dialog.
				if (!uploadError.Document.documents.Session.MyPermissions.SaveAs)
				{
					await _dialogService.PresentMessage(CoreLoc.Translated.StrPermissionDenied,
							DialogMessageEnum.Err);
					return;
				}

				// The suggested name drops the document's extension and ".pdf" is offered instead,
				// so "plan.dwg" is suggested as "plan". A cancelled dialog saves nothing.
				var result = await _dialogService.PresentSaveFileDialog(Path.GetFileNameWithoutExtension(uploadError.Document.Id.name), ".pdf");
				
				// Save the file
				if (result.OK)
					await uploadError.Document.SaveAs(result.FileName, _documents);
			});
		}
	}
}
