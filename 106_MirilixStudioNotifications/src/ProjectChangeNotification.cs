/*
 * Declares a public notification class with no members and no base beyond object.
 */
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Notifications
{
    public class ProjectChangeNotification
    {
    }
}
