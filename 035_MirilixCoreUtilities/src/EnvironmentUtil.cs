using Microsoft.Win32;
using System.Security.Principal;

namespace Mirilix.Core.Utilities
{
  /// <summary>
  /// Contains methods to make decision based on the current environment
  /// </summary>
  public class EnvironmentUtil
  {
    private static string _user;

    /// <summary>
    /// Get if the Revu process is running as SYSTEM.
    /// </summary>
    public static bool IsUserSYSTEM
    {
      get
      {
        // The user name is cached on the first call that finds it non-empty.
        if(string.IsNullOrEmpty(_user))
        {
          _user = System.Environment.UserName;
        }
        
        // The comparison is exact and case-sensitive against "SYSTEM".
        return _user == "SYSTEM";
      }
    }

    /// <summary>
    /// If the logged in user is a admin, reading and writing to user folders is permitted
    /// </summary>
    public static bool IsLoggedInUserAdmin
    {
      get
      {
        // We'll assume if the user is system, they have the proper permissions
        if (IsUserSYSTEM)
        {
          return true;
        }

        bool isAdmin;
        using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
        {
          WindowsPrincipal principal = new WindowsPrincipal(identity);
          isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        if (isAdmin)
        {
          try
          {
            // per RR-3723, the current user/admin is not necessarily allowed to resave general profile settings, perform a test writing
            string[] subKeys = Registry.Users.GetSubKeyNames();

            foreach (string subKey in subKeys)
            {
              RegistryKey userProfile = Registry.Users.OpenSubKey(subKey, true);
              if (userProfile != null)
              {
                userProfile.Close();
              }
              else
              {
                isAdmin = false;
                break;
              }
            }
          }
          catch (System.Exception)
          {
            isAdmin = false;
          }
        }

        return isAdmin;
      }
    }

  }
}
