/*
 * Declares one upgrade check that returns a CacheUpgradeConfig, the same result type the detector
 * chain returns.
 */
namespace Mirilix.Studio.Client.Cache.Migration
{
    public interface ICacheUpgradeInvestigator
    {
        CacheUpgradeConfig UpgradeCheck();
    }
}
