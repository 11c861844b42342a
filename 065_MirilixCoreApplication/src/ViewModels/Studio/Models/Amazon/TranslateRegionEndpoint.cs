/*
 * Maps the application's own region enum to the AWS SDK region used to configure S3 clients.
 */
using Amazon;
using Mirilix.Studio.Client.SDK.ServerManagement;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Application.ViewModels.Studio.Models.Amazon
{
	public static class TranslateRegionEndpoint
	{
		private static readonly IReadOnlyDictionary<BbRegionEndpoint, RegionEndpoint> RegionEndpointMap = new Dictionary<BbRegionEndpoint, RegionEndpoint>
		{
			{BbRegionEndpoint.UsEast1, RegionEndpoint.USEast1},
			{BbRegionEndpoint.EuWest2, RegionEndpoint.EUWest2},
			{BbRegionEndpoint.UsWest1, RegionEndpoint.USWest1},
		};

		/// <summary>
		/// Only the three mapped regions succeed; any other value throws NotSupportedException, and
		/// the message names that value.
		/// </summary>
		public static RegionEndpoint TranslateBbRegionEndpoint(BbRegionEndpoint regionEndpoint)
		{
			if (RegionEndpointMap.ContainsKey(regionEndpoint))
				return RegionEndpointMap[regionEndpoint];

			throw (new NotSupportedException($"RegionEndpoint is not supported {regionEndpoint}"));
		}
	}
}
