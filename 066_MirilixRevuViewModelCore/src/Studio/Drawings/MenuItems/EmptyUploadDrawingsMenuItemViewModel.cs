/*
 * Variant of the upload item that only changes the label, using the plain "Upload" text.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	public class EmptyUploadDrawingsMenuItemViewModel : UploadDrawingsMenuItemViewModel
	{
		public EmptyUploadDrawingsMenuItemViewModel(IStudioProjectViewModel pProject, IStudioItemSelectionContext selectionContext) 
			: base(pProject, selectionContext)
		{
		}

		/// <summary>
		/// The label is the only member that differs from the base upload item.
		/// </summary>
		public override string Text => CoreLoc.Translated.StrUpload;
	}
}
