using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
	public partial class SessionPendingUploader
	{
		/// <summary>
		/// The markups of one document still waiting for upload: the deletions and the new or
		/// changed markups, which the session cache lays over its cached markups.
		/// </summary>
		public struct PendingMarkupState
		{
			public List<Mirilix.Studio.Data.ResponseObjects.Markup> Deletions;
			public List<Mirilix.Studio.Data.ResponseObjects.Markup> Markups;
		}
	}
}
