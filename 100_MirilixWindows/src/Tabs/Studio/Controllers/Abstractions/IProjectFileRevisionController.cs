/*
 * Controller over a file revision model that loads revisions and opens or restores one chosen
 * IProjectFileRevision.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Controllers.Abstractions
{
	public interface IProjectFileRevisionController : IController<IProjectFileRevisionModel>
	{
		void LoadRevisions();

		void OpenRevision(IProjectFileRevision selectedItem);

		void RestoreRevision(IProjectFileRevision selectedItem);
	}
}
