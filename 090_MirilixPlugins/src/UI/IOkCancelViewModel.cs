/*
 * Extends IViewModel with the commands for a dialog's OK and Cancel actions.
 */
namespace Mirilix.Plugins.UI
{
    using Mirilix.Core.Utilities;

    public interface IOkCancelViewModel : IViewModel
    {

        IBBCommand OkCommand
        {
            get;
        }

        IBBCommand CancelCommand
        {
            get;
        }
    }
}
