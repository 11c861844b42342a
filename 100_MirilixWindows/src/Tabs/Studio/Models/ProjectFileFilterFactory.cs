/*
 * Builds a filter string for a project file's extension: known extensions use their resource
 * filter, and others get a project-files category for that extension followed by the all-files
 * filter.
 */
using System.IO;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	public class ProjectFileFilterFactory : IFilterFactory
	{
		private readonly IProjectFile _projectFile;

		public ProjectFileFilterFactory(IProjectFile pProjectFile)
		{
			_projectFile = pProjectFile;
		}

		private static string filterForExtension(string pExtension)
		{
			// Matching is exact on the lower-cased extension; unknown extensions give null.
			switch (pExtension)
			{
				case ".pdf":
					return Resources.StrFilterPDF;
				case ".pat":
					return Resources.StrFilterAutoCADPattern;
				case ".bhx":
					return Resources.StrFilterMirilixHatchPatternSet;
				case ".blx":
					return Resources.StrFilterMirilixLineStyleSet;
				case ".bpx":
					return Resources.StrFilterMirilixProfile;
				case ".btx":
					return Resources.StrFilterMirilixToolSet;
				case ".fdf":
					return Resources.StrFilterFDF;
				case ".xml":
					return Resources.StrFilterXML;
			}
			return null;
		}

		public string GetFilter()
		{
			var builder = new FilterBuilder();

			// A null Name makes GetExtension return null and ToLower throw.
			var extension = Path.GetExtension(_projectFile.Name).ToLower();
			if (!string.IsNullOrEmpty(extension))
			{
				var filter = filterForExtension(extension);
				if (string.IsNullOrEmpty(filter))
				{
					string category = Resources.StrProjectFiles;
					// For "notes.txt" this adds the category with pattern "*.txt", then all files.
					var name = string.Format("*{0}", extension);
					builder.AddCategory(category, name);
					builder.AddFilter(Resources.StrAllFiles);
				}
				else
				{
					builder.AddFilter(filter);
				}
			}
			else
			{
				// A name without an extension offers only all files.
				builder.AddFilter(Resources.StrAllFiles);
			}

			return builder.GetFilter();
		}
	}
}
