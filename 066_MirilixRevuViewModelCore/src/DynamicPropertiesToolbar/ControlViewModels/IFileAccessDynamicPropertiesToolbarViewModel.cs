/*
 * Exposes the dynamic properties toolbar's file-access commands. Open document, new document and
 * new web tab are IBBCommand, while new project alone is an IAsyncCommand.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.ControlViewModels
{
  public interface IFileAccessDynamicPropertiesToolbarViewModel
  {
    IBBCommand OpenDocumentCommand { get; }

    IBBCommand NewDocumentCommand { get; }

    IAsyncCommand NewProjectCommand { get; }

    IBBCommand NewWebTabCommand { get; }
  }
}
