/*
 * Receives a pair of notifications, one when a user resize begins and one when it ends.
 */
namespace Mirilix.Core.Utilities.UI
{
    public interface IUserResizeListener
    {
        void OnBeginUserResize();

        void OnEndUserResize();
    }
}
