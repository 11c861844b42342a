using Autodesk.Navisworks.Api.Clash;
using Brirario.DomainModels.Model;
using System.Collections.Generic;
using System.Linq;
using NavisApp = Autodesk.Navisworks.Api.Application;

namespace NavisworksExportBIM.Metadata
{
	partial class MetadataGenerator
	{
		/// <summary>
		/// The results of the document's clash test number selectedTest whose ids are among clashIds
		/// and whose nearest grid level is the given level. Null when the document has no such test.
		/// </summary>
		private List<ClashResult> GetClashesForFloorLevel(Level level, List<string> clashIds, int selectedTest)
		{
			var tests = NavisApp.MainDocument.GetClash().TestsData;
			if (tests?.Tests == null || selectedTest < 0 || selectedTest >= tests.Tests.Count)
			{
				return null;
			}

			var clashTest = (ClashTest)tests.Tests[selectedTest];
			return clashTest.Children.OfType<ClashResult>()
				.Where(clash => clashIds.Contains(clash.Guid.ToString()) && GetClashLevelName(clash) == level.Name)
				.ToList();
		}
	}
}
