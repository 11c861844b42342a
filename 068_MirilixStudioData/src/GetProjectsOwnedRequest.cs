/*
 * Defines the serialized request for listing a user's owned projects; its single member is the
 * user token that identifies the caller.
 */
using System.Data.Common;
using System.Resources;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Transactions;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
	[DataContract(Namespace = DataObjectNamespace.Namespace)]
	public class GetProjectsOwnedRequest
	{
		[DataMember] 
		public string UserToken { get; set; }
	}
}
