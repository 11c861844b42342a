/*
 * A single parameterless Upload whose task yields a success flag.
 */
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
	public interface ISessionMarkupUploadOperation
	{
		Task<bool> Upload();
	}
}
