/*
 * Has only an empty constructor, so an instance carries no data.
 */
namespace CalvoNia.Events
{
    public class ReloadProjectsEventArgs
    {
        public ReloadProjectsEventArgs()
        {
        }
    }
}
