/*
 * Holds a named string setting tied to a user by UserID, with no reference to a User entity.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public partial class Configuration
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public int UserID { get; set; }
    }
}
