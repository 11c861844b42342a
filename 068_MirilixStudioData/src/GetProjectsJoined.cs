using System.Data.Common;
using System.Resources;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
	/// <summary>
	/// The namespace must match the one clients serialize with, or UserToken will not bind.
	/// </summary>
	[DataContract(Namespace = DataObjectNamespace.Namespace)]
	public class GetProjectsJoinedRequest
	{
		[DataMember]
		public string UserToken { get; set; }
	}

	public partial class StudioOperationGetProjectsJoined : AStudioOperation<GetProjectsJoinedRequest>
	{
		public StudioOperationGetProjectsJoined(StudioOperationParams<GetProjectsJoinedRequest> opParams)
			: base(opParams)
		{
		}

		public override StudioResponse Execute()
		{
			// An obsolete client is refused before any user lookup or response is built.
			if (!ValidateClientCompatibility(UserAgent))
				throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

			return new BasicStudioResponse<MirilixCollaborationResponse>(GenerateResponse());
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}

		/// <summary>
		/// Reading Owner.Email needs the Owner navigation loaded or loadable; a session with no
		/// owner would fail here.
		/// </summary>
		static ResponseObjects.Session ProjectToSession(EntityModel.Session s)
		{
			return new ResponseObjects.Session
			{
				Created = s.Created,
				LastConnected = s.LastConnected,
				Name = s.Name,
				OwnerEmail = s.Owner.Email,
				PublicID = s.PublicID,
				Status = (int)s.Status
			};
		}
	}
}
