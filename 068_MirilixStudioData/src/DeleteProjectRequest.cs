/*
 * Holds the caller's user token and a project's public identifier as plain settable properties for
 * a delete-project request.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using System.Transactions;

namespace Mirilix.Studio.Data
{
	public class DeleteProjectRequest
	{
		string _UserToken;
		public string UserToken
		{
			get { return _UserToken; }
			set { _UserToken = value; }
		}

		string _PublicProjectID;
		public string PublicProjectID
		{
			get { return _PublicProjectID; }
			set { _PublicProjectID = value; }
		}
	}
}
