using System;
using System.Collections.Generic;
using System.Linq;

namespace NavisworksExportBIM.Config
{
    /// <summary>
    /// Holds upload, project-list, sign-in and discipline settings. No defaults are set here, so
    /// unset lists stay null.
    /// </summary>
    public class PluginConfig
    {
        /// <summary>
        /// API endpoint URL for sendint the zipped exported file as multimepart form content   
        /// </summary>
        public string UploadURL { get; set; }
        public string ProjectsListURL { get; set; }
        /// <summary>
        /// If this flag is enabled then every item from newItems list will include its bim360 custom propereties dictionary
        /// </summary>
        public bool UseBimProperties { get; set; }
        /// <summary>
        /// If this flag is enabled then new ground level created for each level. Otherwise the ground is just one 
        /// </summary>
        public bool DwgProjectionPerLevel { get; set; }
        /// <summary>
        /// If this flag is enabled then possitional outlines will be extracted based on some pre.configured entities  
        /// </summary>
        public bool ShowBuildingOutlines { get; set; }
        /// <summary>
        /// List of categories that are considered as possitional outlines, e.g. property_set.category= grids
        /// </summary>
        public List<string> BuildingOutlinesCategories { get; set; }

        /// <summary>
        /// List of Disciplines. Each list contains parameters as Discipline name and Element categories.
        /// </summary>
        public List<Discipline> Disciplines { get; set; }

        /// <summary>
        /// Authentication URL 
        /// </summary>
        public string AuthorizeURL { get; set; }
        /// <summary>
        /// End session URL 
        /// </summary>
        public string EndSessionURL { get; set; }


        /// <summary>
        /// Redirect URL
        /// </summary>
        public string RedirectURL { get; set; }

        /// <summary>
        /// Client id
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Response type
        /// </summary>
        public string ResponseType { get; set; }


        /// <summary>
        /// Scope
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// The name match is exact and case-sensitive, and the first match wins. An unknown name
        /// gives an empty list. Disciplines must not be null.
        /// </summary>
        public List<string> GetElementCategoriesByDiscipline(string disciplineName)
        {
            foreach (var discipline in Disciplines)
            {
                if (discipline.Name.Equals(disciplineName))
                {
                    // Returns the discipline's own list rather than a copy, so editing the result
                    // edits the config.
                    return discipline.ElementCategories;
                }
            }

            return new List<string>();
        }
    }
}
