/*
 * Holds one shared string, computed once when the class first initializes.
 */
using Demeanor;

namespace Mirilix.Studio.HttpServices
{
    public static class Headers
    {
        /// <summary>
        /// Readonly static, so this call runs once and every reader shares its result.
        /// </summary>
        public static readonly string ErrorCode = StringEncryptor.ᐁ("ᓡᒖᓋᓕᓞᓎᓋᓎᓊᓖᒖᓎᓛᓛᓘᓛ");
    }
}
