/*
 * Builds a file filter string of pipe-separated name and pattern pairs through FilterBuilder. A
 * known extension maps to a localized, ready-made filter. Any other extension gets a localized
 * project-files entry with a *.ext wildcard, followed by the all-files entries. No extension gives
 * just the all-files entries. GetFilterFor starts from a given extension and GetFilter from the
 * node's label.
 */
using System;
using System.IO;

using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    public class ProjectFileFilterFactory : Mirilix.Windows.DMS.IFilterFactory
    {
        private readonly IProjectFileNode m_oProjectFile;

        public ProjectFileFilterFactory(IProjectFileNode pProjectFile)
        {
            m_oProjectFile = pProjectFile;
        }

        /// <summary>
        /// The match is exact and case-sensitive. Each returned string goes to
        /// FilterBuilder.AddFilter, so it must split on '|' into name and pattern pairs, or
        /// AddFilter throws InvalidOperationException.
        /// </summary>
        private static String ExtensionToFilter(String extension)
        {
            switch (extension)
            {
                case ".pdf":
                    return CoreLoc.Translated.StrFilterPDF;
                case ".pat":
                    return CoreLoc.Translated.StrFilterAutoCADPattern;
                case ".bhx":
                    return CoreLoc.Translated.StrFilterMirilixHatchPatternSet;
                case ".blx":
                    return CoreLoc.Translated.StrFilterMirilixLineStyleSet;
                case ".bpx":
                    return CoreLoc.Translated.StrFilterMirilixProfile;
                case ".btx":
                    return CoreLoc.Translated.StrFilterMirilixToolSet;
                case ".fdf":
                    return CoreLoc.Translated.StrFilterFDF;
                case ".xml":
                    return CoreLoc.Translated.StrFilterXML;
                case ".zip":
                    return CoreLoc.Translated.StrFilterZipFiles;
            }

            return null;
        }

        /// <summary>
        /// The extension is used as given, with its leading dot and its case: ".PDF" matches no
        /// case in ExtensionToFilter and yields the project-files wildcard "*.PDF" instead of the
        /// PDF filter.
        /// </summary>
        public static string GetFilterFor(string pExtension)
        {
            var filterBuilder = new FilterBuilder();

            if (!string.IsNullOrEmpty(pExtension))
            {
                var type = ExtensionToFilter(pExtension);

                if (string.IsNullOrEmpty(type))
                {
                    var category = CoreLoc.Translated.StrProjectFiles;
                    var wildcard = string.Format(@"*{0}", pExtension);
                    filterBuilder.AddCategory(category, wildcard);

                    filterBuilder.AddFilter(CoreLoc.Translated.StrAllFiles);
                }
                else
                {
                    filterBuilder.AddFilter(type);
                }
            }
            else
            {
                filterBuilder.AddFilter(CoreLoc.Translated.StrAllFiles);    
            }

            return filterBuilder.GetFilter();
        }

        public string GetFilter()
        {
            var filterBuilder = new FilterBuilder();
            // The extension is lower-cased here, so a label like "Plan.PDF" finds the PDF filter,
            // while "site.dwg" gives the project-files name, "*.dwg", and then the all-files
            // pairs.
            var extension = Path.GetExtension(m_oProjectFile.Label).ToLower();

            if (!string.IsNullOrEmpty(extension))
            {
                var type = ExtensionToFilter(extension);

                if (string.IsNullOrEmpty(type))
                {
                    var category = CoreLoc.Translated.StrProjectFiles;
                    var wildcard = string.Format(@"*{0}", extension);
                    filterBuilder.AddCategory(category, wildcard);

                    filterBuilder.AddFilter(CoreLoc.Translated.StrAllFiles);
                }
                else
                {
                    filterBuilder.AddFilter(type);    
                }

            }
            else
            {
                filterBuilder.AddFilter(CoreLoc.Translated.StrAllFiles);
            }

            return filterBuilder.GetFilter();
        }
    }
}
