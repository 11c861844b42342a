/*
 * Lets a caller share a PushbuttonPub instance under an application name.
 */
#pragma warning disable CS1591
namespace SelviDex
{
	public interface IPushbuttonPubServer
	{
		void SharePub(PushbuttonPub pRemotePub, string appName);
	}
#pragma warning restore CS1591
}
