using System.Linq;
using Demeanor;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// The default simple password checker.  
    /// 
    /// A minimum of 8 characters,
    /// A maximum of 32 characters.
    /// 
    /// This can be customized by the client.  This should only be used for 
    /// simple scenarios where it's acceptable to use the defaults.  If you are
    /// trying to match a new password policy, then you should create the APasswordComplexityChecker
    /// and requirements checker from scratch.
    /// </summary>
    public class SimplePasswordChecker : APasswordComplexityChecker
    {
        /// <summary>
        /// The default constructor sets the error code and error message along with the complexity
        /// regular expression pattern.
        /// </summary>
        public SimplePasswordChecker()
        {
            // This code is distinct from the complex checker's 12013, so callers can tell the two
            // checkers apart.
            ErrorCode = 12014;
            ErrorMessage = StringEncryptor.Encrypt("ᒲᓗᓟᓊᓕᓒᓍᒉᒹᓊᓜᓜᓠᓘᓛᓍᒗᒉᒼᓝᓞᓍᓒᓘᒉᓙᓊᓜᓜᓠᓘᓛᓍᓜᒉᓖᓞᓜᓝᒉᓋᓎᒉᓋᓎᓝᓠᓎᓎᓗᒉᒡᒉᓊᓗᓍᒉᒜᒛᒉᓌᓑᓊᓛᓊᓌᓝᓎᓛᓜᒉᓕᓘᓗᓐᒗ");
            // As in the complex checker, the current minimum and maximum lengths are written into
            // the pattern when it is built, and this happens only once.
            Pattern = string.Concat(new object[] { StringEncryptor.Encrypt("ᓇᒑᒨᒦᒗᒓᓄᒊᒖᓧᓆᒒᒗᓤ"), minimumPasswordLength, StringEncryptor.Encrypt("ᒕ"), maximumPasswordLength, StringEncryptor.Encrypt("ᓦᒍ") });
        }
    }
}
