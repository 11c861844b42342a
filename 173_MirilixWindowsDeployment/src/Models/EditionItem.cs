/*
 * Declares an empty model type in the deployment models namespace, with no members.
 */
namespace Mirilix.Windows.Deployment.Models
{
    public class EditionItem
    {
    }
}
