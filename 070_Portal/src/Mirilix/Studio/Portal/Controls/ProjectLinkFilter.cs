using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Mirilix.Studio.Portal.Controls {
	/// <summary>
	/// Enumerates the filter types for project links.
	/// </summary>
	public enum ProjectLinkFilter {
		/// <summary>Show all project links.</summary>
		All = 0,

		/// <summary>Show only project links I own.</summary>
		Owned,

		/// <summary>Show only project links I've attended.</summary>
		Attended
	}

}
