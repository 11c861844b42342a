/*
 * Holds one flag's state: whether it is on, and whether cloud values may overwrite it.
 */
namespace Mirilix.FeatureFlags.Core
{
    public class FeatureFlagData
    {
        public bool Enabled { get; set; }
        public bool Protected { get; set; }

        public FeatureFlagData(bool enabled = false, bool flagProtected = false)
        {
            Enabled = enabled;
            Protected = flagProtected;
        }
    }
}
