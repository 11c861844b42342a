using System.Linq;
using Demeanor;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// The default complex password checker.  This can be
    /// customized by the client.  This should only be used for simple scenarios where
    /// it's acceptable to use the defaults.  If you are trying to match a new password
    /// policy, then you should create the APasswordComplexityChecker and requirements
    /// checker from scratch.
    /// 
    /// A minimum of 8 characters,
    /// A maximum of 32 characters.
    /// </summary>
    /// 
    public class ComplexPasswordChecker : APasswordComplexityChecker
    {
        /// <summary>
        /// The default constructor sets the error code and error message along with the complexity
        /// regular expression pattern.
        /// </summary>
        public ComplexPasswordChecker()
        {            
            // Each checker has its own code, so a caller can tell which checker rejected the
            // password.
            ErrorCode = 12013;
            ErrorMessage = StringEncryptor.Encrypt("ᒲᓗᓟᓊᓕᓒᓍᒉᒹᓊᓜᓜᓠᓘᓛᓍᒗᒉᒼᓝᓞᓍᓒᓘᒉᓙᓊᓜᓜᓠᓘᓛᓍᓜᒉᓖᓞᓜᓝᒉᓋᓎᒉᓋᓎᓝᓠᓎᓎᓗᒉᒡᒉᓊᓗᓍᒉᒜᒛᒉᓌᓑᓊᓛᓊᓌᓝᓎᓛᓜᒉᓕᓘᓗᓐᒉᓊᓗᓍᒉᓒᓗᓌᓕᓞᓍᓎᒉᓊᒉᓕᓘᓠᓎᓛᓌᓊᓜᓎᒉᓕᓎᓝᓝᓎᓛᒕᒉᓊᓗᒉᓞᓙᓙᓎᓛᓌᓊᓜᓎᒉᓕᓎᓝᓝᓎᓛᒕᒉᓘᓗᓎᒉᓗᓞᓖᓋᓎᓛᒉᓊᓗᓍᒉᓘᓗᓎᒉᓜᓙᓎᓌᓒᓊᓕᒉᓌᓑᓊᓛᓊᓌᓝᓎᓛᒉᒑᓜᓞᓌᓑᒉᓊᓜᒉᒩᒕᒉᒌᒕᒉᒍᒕᒉᒏᒕᒉᒘᒕᒉᒔᒒᒗ");
            // The length limits are placed into the pattern as numbers, so with the defaults the
            // pattern gets 8 and 32. Changing either field after construction does not update the
            // pattern.
            Pattern = string.Concat(new object[] { StringEncryptor.Encrypt("ᓇᒑᒨᒦᒗᒓᓄᒪᒖᓃᓆᒒᒑᒨᒦᒗᒓᓄᓅᓡᒛᒚᒖᓅᓡᒛᓏᓥᓅᓡᒜᓊᒖᓅᓡᒝᒙᓥᓅᓡᒞᓋᒖᓅᓡᒟᒙᓥᓅᓡᒠᓋᒖᓅᓡᒠᓎᓆᒒᒑᒨᒦᒗᒓᓄᒙᒖᒢᓆᒒᒑᒨᒦᒗᒓᓄᓊᒖᓣᓆᒒᒗᓤ"), minimumPasswordLength, StringEncryptor.Encrypt("ᒕ"), maximumPasswordLength, StringEncryptor.Encrypt("ᓦᒍ") });
        }
    }
}
