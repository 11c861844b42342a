/*
 * Accepts a string that is either a dot-separated hostname of letters, digits and hyphens, or a
 * dotted IPv4 address with each of its four parts between 0 and 255.
 */
using System.Text.RegularExpressions;



namespace Mirilix.Windows.Tabs.Studio.Specifications
{
	public class ServerHostnameSpecification : ISpecification<string>
	{		
		public const string ValidIpAddressRegex = @"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$";
		public const string ValidHostnameRegex = @"^(([a-zA-Z0-9]|[a-zA-Z\-0-9][a-zA-Z0-9\-]*[a-zA-Z0-9])\.)*([A-Za-z0-9]|[A-Za-z\-0-9][A-Za-z0-9\-]*[A-Za-z0-9])$";

		public bool IsSpecifiedBy(string target)
		{
			var isMatch = false;

			//Hostname check
			var hostnameRegex = new Regex(ValidHostnameRegex, RegexOptions.Compiled);
			isMatch = isMatch || hostnameRegex.IsMatch(target);

			//IP Address check
			var ipAddressRegex = new Regex(ValidIpAddressRegex, RegexOptions.Compiled);
			// Because || short-circuits, the IP pattern is evaluated only when the hostname
			// pattern did not match.
			isMatch = isMatch || ipAddressRegex.IsMatch(target);

			return isMatch;
		}
	}
}
