/*
 * Immutable body of an update check; every value is optional and the nullable serial and bitness
 * can stay unset.
 */
namespace Mirilix.Core.Application.InAppUpdate
{
    public class UpdateRequest
    {
        public UpdateRequest(string version = null, int? serial = null, bool? is32Bit = null, string language = null)
        {
            Version = version;
            Serial = serial;
            Is32Bit = is32Bit;
            Language = language;
        }

        public string Version { get; }

        public int? Serial { get; }

        public bool? Is32Bit { get; }

        public string Language { get; }
    }
}
