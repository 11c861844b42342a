using Demeanor;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// Defines the possible rows that a user could play within Mirilix Studio.
    /// I have them defined as a static class with static constants because I 
    /// want to extend this as new roles are needed.  I don't expect that a new
    /// role is going to occur every month for anyone using Mirilix Studio.
    /// </summary>
    public static class UserRoleEnu
    {
        /// <summary>
        /// These role names are fields computed once when the class is first used, not compile-time
        /// constants, so they cannot be used in switch cases or attribute arguments.
        /// </summary>
        public static readonly string Administrator = StringEncryptor.Encrypt("ᒪᓍᓖᓒᓗᓒᓜᓝᓛᓊᓝᓘᓛ");
        public static readonly string User = StringEncryptor.Encrypt("ᒾᓜᓎᓛ");
        public static readonly string Technician = StringEncryptor.Encrypt("ᒽᓎᓌᓑᓗᓒᓌᓒᓊᓗ");
    }
}
