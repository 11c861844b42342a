namespace Mirilix.Core.Utilities.Interfaces;
public interface IAnalyticsHasher
{
    /// <summary>
    /// Reached through IAnalytics.Hasher; returns a hashed form of pOriginalValue.
    /// </summary>
    string GetHashedValue(string pOriginalValue);
}
