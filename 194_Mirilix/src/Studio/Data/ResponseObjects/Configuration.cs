/*
 * A single configuration setting held as a name and string value pair.
 */
namespace Mirilix.Studio.Data.ResponseObjects
{
    public class Configuration
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
