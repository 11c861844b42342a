/*
 * Internal connection string view with DSN, password and user id, and ToString declared as a
 * member too.
 */
namespace Mirilix.XFA.DataAccess
{
	interface IXFAConnectionString
	{
		string DSN{ get; }
		string Password{ get; }
		string ToString();
		string UserID{ get; }
	}
}
