/*
 * Bundles the settings of a session update into immutable event data: a name, an integer
 * permissions value and two flags. Every value is fixed by the constructor and exposed through a
 * getter only, so no handler can alter what other handlers see.
 */
namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
  public class SessionUpdateEventArgs : System.EventArgs
  {
    private readonly string sessionName;
    private readonly int permissions;
    private readonly bool restrictAttendees;
    private readonly bool emailNotifications;

    public SessionUpdateEventArgs(string pSessionName, int pPermissions, bool pRestrictAttendees, bool pEmailNotifications)
    {
      sessionName = pSessionName;
      permissions = pPermissions;
      restrictAttendees = pRestrictAttendees;
      emailNotifications = pEmailNotifications;
    }

    public string SessionName
    {
      get
      {
        return sessionName;
      }
    }

    public int Permissions
    {
      get
      {
        return permissions;
      }
    }

    public bool RestrictAttendees
    {
      get
      {
        return restrictAttendees;
      }
    }

    public bool EmailNotifications
    {
      get
      {
        return emailNotifications;
      }
    }
  }
}
