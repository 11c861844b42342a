using System;

namespace Mirilix.Studio.Data
{
	/// <summary>
	/// Names a document of a public session whose 3D views are listed.
	/// </summary>
	public class GetDocument3DViewsRequest
	{
		public String UserToken { get; set; }
		public String PublicSessionID { get; set; }
		public int DocumentID { get; set; }
	}
}
