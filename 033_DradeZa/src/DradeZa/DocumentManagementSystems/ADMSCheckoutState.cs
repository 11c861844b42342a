/*
 * Three checkout states, valued 0, 1 and 2 in the declared order.
 */
namespace DradeZa.DocumentManagementSystems
{
	public enum ADMSCheckoutState
	{
		none,
		notMe,
		toMe
	}
}
