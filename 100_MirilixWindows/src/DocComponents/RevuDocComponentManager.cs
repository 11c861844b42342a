/*
 * Builds a document component manager whose component factory depends on the target document. A
 * document whose DMS item is of Studio type gets the Studio project-file factory. Every other
 * document gets the standard PDF factory.
 */
using DradeZa;
using DradeZa.DocComponents;
using DradeZa.DocumentManagementSystems;
using Mirilix.Windows.Diagnostics;

namespace Mirilix.Windows.DocComponents
{
	internal class RevuDocComponentManager : DocComponentManager
	{
		/// <summary>
		/// The factory comes from a static method because base-constructor arguments are evaluated
		/// before the instance exists, so no instance member can be used here.
		/// </summary>
		public RevuDocComponentManager( Document pTargetDoc ) : base( RevuDocComponentManager.GetDocComponentFactory( pTargetDoc ), pTargetDoc )
		{
		}

		static IDocComponentFactory GetDocComponentFactory( Document pDocument )
		{
			IDocComponentFactory oFactory = null;

			//
			// Special case: When a document is DMS and it relates to Studio
			//
			if( pDocument.DMSDocument != null && pDocument.DMSDocument.DMS != null && pDocument.DMSDocument.DMS.DMSItem != null && pDocument.DMSDocument.DMS.DMSItem.DMSTypeValue == ADMSItem.DMSType.Studio )
			{
				oFactory = new StudioProjectFileDocComponentFactory();
			}
			else
			{
				// Any null link in the DMSDocument, DMS or DMSItem chain lands here instead of
				// throwing, as does any type other than Studio.
				oFactory = new StandardPDFDocumentDocComponentFactory();
			}

			return oFactory;
		}
	}
}
