/*
 * Variant of the add-from-documents item that only changes the label, using the "Add from
 * documents" text.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	public class EmptyAddDrawingsFromDocumentsMenuItemViewModel : AddDrawingsFromDocumentsMenuItemViewModel
	{
		public EmptyAddDrawingsFromDocumentsMenuItemViewModel(IStudioProjectViewModel pProject, IStudioItemSelectionContext pSelectionContext) 
			: base(pProject, pSelectionContext)
		{
		}

		/// <summary>
		/// All behaviour except this label comes from the base item.
		/// </summary>
		public override string Text => CoreLoc.Translated.StrAddFromDocuments;
	}
}
