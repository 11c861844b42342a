using System;

using Mirilix.Studio.Client;

namespace Mirilix.Studio.Client
{
	public partial class StudioRestService
	{
		/// <summary>
		/// Pairs a resource Id with its raw bytes from a batch fetch; data may be null if the item
		/// carried no content.
		/// </summary>
		public struct MarkupResourceBatchItemResult
		{
			/// <summary>
			/// Unique Id of the MarkupResource.
			/// </summary>
			public Int64 MarkupResourceID;
			/// <summary>
			/// Content of the Resource.
			/// </summary>
			public byte[] data;
		}
	}
}
