using System.Collections.Generic;
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  /// <summary>
  /// Compares alerts by their AlertID only, so an alert fetched again as a new instance (read or
  /// dismissed in the meantime) matches the one already displayed.
  /// </summary>
  public class AlertComparer : IEqualityComparer<AlertResponse>
  {
    public bool Equals(AlertResponse x, AlertResponse y)
    {
      if (ReferenceEquals(x, y))
      {
        return true;
      }
      if (x == null || y == null)
      {
        return false;
      }
      return x.AlertID == y.AlertID;
    }

    public int GetHashCode(AlertResponse obj)
    {
      return obj == null ? 0 : obj.AlertID.GetHashCode();
    }
  }
}
