/*
 * Plain data holder pairing a tool set's name with its type string.
 */
namespace Mirilix.Windows.Deployment.Models
{
    public class CustomToolSet
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }
}
