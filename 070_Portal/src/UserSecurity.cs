/*
 * Checks role membership against the role-name list stored in session under UserRoles; matches are
 * exact and case-sensitive, and a missing list means false.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI.WebControls;

public class UserSecurity {
	public UserSecurity() {
	}

	public static bool IsInRole(string roleName) {

		List<string> currentRoles = (List<string>)HttpContext.Current.Session["UserRoles"];
		if (currentRoles == null) {
			return false;
		} else {
			foreach (string roleStr in currentRoles) {
				if (roleStr == roleName) {
					return true;
				}
			}
		}
		return false;
	}
}
