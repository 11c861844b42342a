/*
 * Holds the feature string "CompleteOffline", the value the license reader maps to a package
 * display name.
 */
namespace Mirilix.Core.Entitlement.MachineLicense
{
	public class MachineLicenseTypes
	{
		public static string CompleteOffline => "CompleteOffline";
	}
}
