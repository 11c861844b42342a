/*
 * Defines the single yes-or-no probe that HealthChecker runs for each registered check.
 */
namespace Mirilix.Studio.HealthCheck
{
    public interface ICheck
    {
        bool IsHealthy();
    }
}
