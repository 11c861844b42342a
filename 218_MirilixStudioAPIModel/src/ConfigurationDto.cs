/*
 * Holds one configuration entry as a pair of name and value strings.
 */
namespace Mirilix.Studio.API.Model
{
    public class ConfigurationDto
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
